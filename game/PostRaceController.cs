/*
 * Runs the post-race results screen. It stays subscribed to the message system even while it is
 * inactive. A RACE_RESULTS_COMPLETED message reactivates it through ShowRaceOver, which animates
 * the finishing position, queues level-up and car-unlock bonuses, and two seconds later calls
 * SetupBonusItems. That method fills in the times and rewards. It then either shows the bonus
 * cards one at a time, alternating two BonusItem panels each time ShowNextBonusReward is called,
 * or goes straight to StartResultsAnimations, which pops in the rewards, asks the top bar to
 * animate cash and XP, and reveals the buttons. NEW_LEVEL_FOR_PLAYER only sets a flag, which the
 * next results screen turns into a level-up card.
 */
using UnityEngine;
using System.Collections.Generic;
using BrakeToWinModel;

/// <summary>
/// Payload for one bonus card. guid is set only for cars, and BonusItem reads iconName only for the
/// race kind.
/// </summary>
public class BonusData
{
	public BonusItem.ItemType type;
	public System.Guid guid;
	
	public string iconName;
	public string name;
	public string desc;
}

public class PostRaceController : MonoBehaviour
{
	private UIPanel panel;
	private UISprite position;
	private UISprite finishText;
	private UILabel raceTimeLabel;
	private UILabel fastestLapLabel;
	private UISprite rewardCashSprite;
	private UILabel rewardCashLabel;
	private UILabel rewardXPLabel;
	private UISprite rewardXPSprite;
	private UIButton leaderboardButton;
	private UIButton reraceButton;
	private UIButton nextRaceButton;
	
	private UISprite bonusItemOverlay = null;
	
	private GameSystem game;
	private MessageSystem messaging;
	private TrackDataModel trackDataModel;
	
	private List<BonusItem> activeBonusItems;
	private BonusItem bonusItem01 = null;
	private BonusItem bonusItem02 = null;
	private RaceResultsData results = null;
	
	
	/// <summary>
	/// Bonus cards in display order, rebuilt by ProcessRewardBonusOverlays. currentBonusDataIndex
	/// points at the card on screen.
	/// </summary>
	private List<BonusData> bonusDataList;
	private int currentBonusDataIndex;
	/// <summary>
	/// Once bonuses start, this is always either bonusItem01 or bonusItem02, leaving the other slot
	/// free for the next card.
	/// </summary>
	private BonusItem currentBonusItem;
	
	/// <summary>
	/// Set by NEW_LEVEL_FOR_PLAYER and cleared when it is consumed, so a level-up card is shown
	/// only once.
	/// </summary>
	private bool playerHasLevelled = false;
	
	private Transform objTransform;
	private GameObject thisGameObject;
	private UISprite mainBackgroundPanelSprite;
	private UISprite RaceTimeHolder;
	private UISprite LapTimeHolder;
	private UISprite CashRewardHolder;
	private UISprite XPRewardHolder;
	
	void OnDestroy()
	{
		messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;	
	}		
	
	void Start()
	{
		messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		// The handler is added in Start and removed in OnDestroy, not on enable and disable.
		// HideRaceOver deactivates this object, and the handler must still receive the results
		// message that turns it back on.
		messaging.OnGenericMessage += HandleMessagingOnGenericMessage;	
		
		objTransform = transform;
		thisGameObject = objTransform.gameObject;
				
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		// panel must be cached before the HideRaceOver call below, which zeroes its alpha.
		// Deactivating the object does not stop the rest of Start from running.
		panel = transform.GetComponent<UIPanel>();
		
		// hiding race results info
		HideRaceOver();
		
		position = transform.Find("Position").GetComponent<UISprite>();
		// Starting at double scale lets the tween in ShowRaceOver shrink the sprite to 1 while it
		// fades in.
		position.transform.localScale = new Vector3(2,2,2);
		position.alpha = 0.0f;
		
		finishText = transform.Find("Finish Text Sprite").GetComponent<UISprite>();
		finishText.transform.localScale = new Vector3(2,2,2);
		
		raceTimeLabel = transform.Find("Race Time/Race Time Result").GetComponent<UILabel>();
		fastestLapLabel = transform.Find("Lap Time/Lap Time Result").GetComponent<UILabel>();
		
		rewardCashSprite = transform.Find("Cash Reward").GetComponent<UISprite>();
		rewardCashLabel = rewardCashSprite.transform.Find("Cash Amount").GetComponent<UILabel>();
		
		rewardXPSprite = transform.Find("XP Reward").GetComponent<UISprite>();
		rewardXPLabel = rewardXPSprite.transform.Find("XP Amount").GetComponent<UILabel>();
		
		leaderboardButton = transform.Find("Leaderboard Button").GetComponent<UIButton>();
		nextRaceButton = transform.Find("Next Race Button").GetComponent<UIButton>();
		reraceButton = transform.Find("Rerace Button").GetComponent<UIButton>();
		
		bonusItem01 = transform.Find("Bonus Reward 01").GetComponent<BonusItem>();
		bonusItem02 = transform.Find("Bonus Reward 02").GetComponent<BonusItem>();
		
		bonusItemOverlay = transform.Find("Bonus Reward Overlay").GetComponent<UISprite>();
		
		mainBackgroundPanelSprite = transform.Find("Main Background Panel").GetComponent<UISprite>();
		RaceTimeHolder = transform.Find("Race Time").GetComponent<UISprite>();
		LapTimeHolder = transform.Find("Lap Time").GetComponent<UISprite>();
		// "Cash Reward" and "XP Reward" are looked up again here, so these fields hold the same
		// sprites as rewardCashSprite and rewardXPSprite. SetAlphasOnRaceResults therefore also
		// sets the reward icons' alpha.
		CashRewardHolder = transform.Find("Cash Reward").GetComponent<UISprite>();
		XPRewardHolder = transform.Find("XP Reward").GetComponent<UISprite>();
		
		// All result widgets start transparent, with the buttons deactivated.
		SetAlphasOnRaceResults(0.0f);
		
		// The leaderboard button exists only on iPhone. SetAlphasOnRaceResults applies the same
		// check when it reactivates buttons.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			leaderboardButton.gameObject.SetActive(false);
		}
	}
		
	private void HandleMessagingOnGenericMessage (Message message)
	{
		// Only three tokens are handled, and others are ignored. The menu-state case reads the new
		// state from game, which senders set before dispatching, as onReraceButton does.
		switch (message.token)
		{
			// if we are changing to the next menu state..
			case string t when t == Common.MENU_STATE_CHANGE:
			{
				// switch to new game menu state
				switch (game.CurrentMenuState)
				{
					// if we are changing to post race state...
					case GameSystem.GameMenuState.postRace:
					{
						// clear leftover splats and deaths
						GameObject[] splats = GameObject.FindGameObjectsWithTag("Splat");
						// Objects tagged Splat or Death that are left over from the race are
						// destroyed when entering post race.
						GameObject[] deaths = GameObject.FindGameObjectsWithTag("Death");
						
						if(splats.Length > 0)
						{
							for(int i = 0; i < splats.Length; i++)
							{
								Destroy(splats[i].gameObject ); 
							}
						}
						
						if(deaths.Length > 0)
						{
							for(int i = 0; i < deaths.Length; i++)
							{
								Destroy(deaths[i].gameObject ); 
							}
						}
						break;
					}
					
					// Any other menu state hides and deactivates the results screen. This includes
					// the preRace state that onReraceButton sets.
					default:
					{
						// hide race over
						HideRaceOver();
						break;
					}
				}
				
				break;
			}
			
			case string t when t == Common.NEW_LEVEL_FOR_PLAYER:
			{
				// ProcessRewardBonusOverlays consumes this flag on the next results screen.
				playerHasLevelled = true;
				break;
			}
			
			case string t when t == RaceResultsManager.RACE_RESULTS_COMPLETED:
			{
				// The payload must be a RaceResultsData, or the cast throws InvalidCastException.
				ShowRaceOver( (RaceResultsData)message.message );
				break;
			}
		}
	}
	
	private void AnimateCashTopBar()
	{
		Message(Common.ANIMATE_CASH, this, null);
	}
	
	private void AnimateXPTopBar()
	{
		Message(Common.ANIMATE_XP, this, null);
	}
	
	// show the player's finishing position and prepare the rewards
	void ShowRaceOver(RaceResultsData _results)
	{
		// turn object on
		if( !gameObject.activeSelf )
			gameObject.SetActive( true );
		
		// Kept for SetupBonusItems, which runs two seconds later.
		results = _results;
		
		// show initial results
		SetAlphasOnRaceResults(0.0f);
		
		// show panel
		panel.alpha = 1.0f;	
		
		// Plays this object's own AudioSource once, at the effects volume.
		SoundManager soundManager = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		audio.loop = false;
		audio.volume = soundManager.DefaultSoundFX;
		audio.Play();
		
		// show position icon, shrink it etc etc 
		
		if(!_results.playerHasWon)
		{
			// Any result where playerHasWon is false shows second place.
			position.spriteName = "2nd-place";
		}
		else
		{
			position.spriteName = "1st-place";
		}
		
		// The scale goes from 2 to 1 over 0.5 s while alpha reaches 1 in 0.1 s, so the sprite
		// appears almost at once and then settles to its size.
		TweenScale tween01 = TweenScale.Begin(position.gameObject, 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
		tween01.method = UITweener.Method.EaseIn;

		TweenAlpha alphaTween = TweenAlpha.Begin(position.gameObject, 0.1f, 1.0f);
		alphaTween.method = UITweener.Method.Linear;		
		

		
		TweenScale tween02 = TweenScale.Begin(finishText.gameObject, 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
		tween02.method = UITweener.Method.EaseIn;

		TweenAlpha alphaTween02 = TweenAlpha.Begin(finishText.gameObject, 0.1f, 1.0f);
		alphaTween02.method = UITweener.Method.Linear;		
		
		// SetupBonusItems is delayed by two seconds, but ProcessRewardBonusOverlays runs now. This
		// guarantees bonusDataList is built before StartRewardBonuses reads it.
		Invoke("SetupBonusItems", 2.0f);
		
		ProcessRewardBonusOverlays();
	}
	
	// Setup the overlay items ready for displaying to the player
	void SetupBonusItems()
	{	
		// Fade them out to transition to the above graphic
		TweenAlpha.Begin(position.gameObject, 0.25f, 0.0f);
		TweenAlpha.Begin(finishText.gameObject, 0.25f, 0.0f);
		
		// Times and rewards are written while their holders are still transparent.
		raceTimeLabel.text = CaltaNex.SecondsToMinutesConverter.ConvertSecondsToMinutes(results.playerRaceTime);
		fastestLapLabel.text = CaltaNex.SecondsToMinutesConverter.ConvertSecondsToMinutes(results.playerBestLapTime);
		
		rewardCashLabel.text = "$" + results.rewardCash.ToString();
		rewardXPLabel.text = results.rewardXP.ToString();
		
		// The reward icons restart transparent and at double scale every time.
		// StartResultsAnimations tweens them back to 1, and SetAlphasOnRaceResults(1) makes them
		// visible.
		rewardCashSprite.alpha = 0.0f;
		rewardCashSprite.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f); 
		rewardXPSprite.alpha = 0.0f;
		rewardXPSprite.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f); 
		
		bonusItem01.GetComponent<UIPanel>().alpha = 0.0f;
		bonusItem02.GetComponent<UIPanel>().alpha = 0.0f;
		bonusItemOverlay.alpha = 0.0f;
		
		panel.alpha = 1.0f;	

		 // When there are bonuses, the results animations wait until ShowNextBonusReward moves
		 // past the last card.
		 if(!StartRewardBonuses())
		 	StartResultsAnimations();	
		
		// Touch input is off for 0.5 s, longer than the 0.2 s pop-in of the first card.
		AllInputOff();
		
		Invoke("AllInputOn", 0.5f);
	}
	
	void AllInputOn()
	{
		// Both input methods reach the UICamera on a sibling named "Camera" under this object's
		// parent.
		transform.parent.FindChild("Camera").GetComponent<UICamera>().useTouch = true;
	}
	
	void AllInputOff()
	{
		transform.parent.FindChild("Camera").GetComponent<UICamera>().useTouch = false;
	}
	
	// Check to see if we are showing any awards to the player
	// Setup the required list (in order) of items to show
	void ProcessRewardBonusOverlays()
	{
		// List order is display order: the level-up first, then each unlocked car in results
		// order. For example, a level-up plus two cars gives three cards: levelUp, car, car.
		bonusDataList = new List<BonusData>();
		BonusData bD;
		
		if(playerHasLevelled)
		{
			playerHasLevelled = false;
			bD = new BonusData();
			bD.type = BonusItem.ItemType.levelUp;
			// desc carries the new level as text, which BonusItem inserts into its sentence.
			bD.desc = game.GetPlayerLevel().ToString();
			
			bonusDataList.Add(bD);
		}
		
		if(results.rewardCars.Count > 0)
		{
			Debug.Log("Car has been won:");
			
			for(int i=0; i<results.rewardCars.Count; i++)
			{
				bD = new BonusData();
				bD.type = BonusItem.ItemType.car;
				bD.guid = results.rewardCars[i];
				bD.name = CarFactory.GetCarDataModel(results.rewardCars[i]).name;
				// The car name goes into both name and desc. BonusItem's car case reads desc to
				// pick a portrait and to build its message.
				bD.desc = CarFactory.GetCarDataModel(results.rewardCars[i]).name;
				
				bonusDataList.Add(bD);
				
			}
		}
		
		// Handle here the awarding of race entry for next player
		if(results.playerHasWon)
		{
			// The next race is unlocked here, once per results screen, and no card is shown for
			// it.
			game.UnlockNextRace();
		}
	}
	
	// Start the process of showing the bonus rewards, if any
	// Returns true if we need to show the bonuses
	private bool StartRewardBonuses()
	{
		if(bonusDataList.Count == 0)
		{
			return false;
		}
		
		// Fades the dimming overlay behind the cards up to 0.8 alpha.
		TweenAlpha.Begin(bonusItemOverlay.gameObject, 0.05f, 0.8f);
		
		currentBonusItem = bonusItem01;
		currentBonusDataIndex = 0;
		
		// The first card always uses bonusItem01. SetData must run before PlayClip, because
		// SetData picks the clip.
		currentBonusItem.SetData(bonusDataList[currentBonusDataIndex]);		
		currentBonusItem.GetComponent<UIPanel>().alpha = 0.0f;
		// The card starts transparent at triple size, then fades in over 0.05 s while shrinking to
		// 1 over 0.2 s.
		currentBonusItem.GetComponent<UIPanel>().transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
		currentBonusItem.GetComponent<BonusItem>().PlayClip();
		
		TweenAlpha.Begin(currentBonusItem.gameObject, 0.05f, 1.0f);
		TweenScale.Begin(currentBonusItem.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
		
		return true;
	}
	
	// Called when the player confirms the item
	public void ShowNextBonusReward()
	{
		// The two cards alternate: the outgoing one shrinks and fades while the other takes the
		// next data. With three cards, card 0 starts on item01. The first call moves to item02
		// with index 1, the second moves back to item01 with index 2, and the third makes the
		// index 3, which ends the sequence.
		BonusItem oldBonusReward = null;
		
		// hide the current bonus item we are on
		if(currentBonusItem == bonusItem01)
		{
			oldBonusReward = bonusItem01;
			currentBonusItem = bonusItem02; 
		}
		else if(currentBonusItem == bonusItem02)
		{
			oldBonusReward = bonusItem02;
			currentBonusItem = bonusItem01; 
		}
		
		if(oldBonusReward != null)
		{
			TweenAlpha.Begin(oldBonusReward.gameObject, 0.05f, 0.0f);
			TweenScale.Begin(oldBonusReward.gameObject, 0.2f, new Vector3(0.5f, 0.5f, 1.0f));
		}
		
		// go to the next item, if there is one
		currentBonusDataIndex++;
		
		if(currentBonusDataIndex < bonusDataList.Count)
		{
			// The card is reset before SetData, so a reused card starts from the same transparent,
			// enlarged state as the first.
			currentBonusItem.GetComponent<UIPanel>().alpha = 0.0f;
			currentBonusItem.GetComponent<UIPanel>().transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
			currentBonusItem.SetData(bonusDataList[currentBonusDataIndex]);	
		
			TweenAlpha.Begin(currentBonusItem.gameObject, 0.05f, 1.0f);
			TweenScale.Begin(currentBonusItem.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
		}
		else
		{
			// After the last card, the overlay fades out and the reward animations begin.
			TweenAlpha.Begin(bonusItemOverlay.gameObject, 0.05f, 0.0f);
			StartResultsAnimations();
		}
	}
	
	void StartResultsAnimations()
	{
		// Each reward icon shrinks from 2 to 1 over 0.2 s. When the tween finishes, onFinished
		// dispatches the matching top bar animation message.
		TweenScale rewardCashTween = TweenScale.Begin(rewardCashSprite.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
		// when the scale tween has finished, do the topbar cash increment animation
		EventDelegate.Add(rewardCashTween.onFinished, AnimateCashTopBar);
		
		TweenScale rewardXPTween = TweenScale.Begin(rewardXPSprite.gameObject, 0.2f, new Vector3(1.0f, 1.0f, 1.0f));
		// when the scale tween has finished, do the topbar xp increment animation
		EventDelegate.Add(rewardXPTween.onFinished, AnimateXPTopBar);
		
		// show rest of buttons etc
		SetAlphasOnRaceResults(1.0f);
		
		// This must come after SetAlphasOnRaceResults(1), which reactivates the next race button.
		// A loss then removes that button again.
		if(!results.playerHasWon)
		{
			nextRaceButton.gameObject.SetActive(false);
		}
	}

	void SetAlphasOnRaceResults(float newAlpha)
	{
		RaceTimeHolder.alpha = newAlpha;
		LapTimeHolder.alpha = newAlpha;
		
		CashRewardHolder.alpha = newAlpha;
		XPRewardHolder.alpha = newAlpha;
		
		mainBackgroundPanelSprite.alpha = newAlpha;
		
		// Any alpha under 0.9 deactivates the buttons, so 0 hides them and 1 shows them. Values in
		// between fade the widgets with the buttons off.
		if(newAlpha < 0.9f)
		{
			leaderboardButton.gameObject.SetActive(false);
			nextRaceButton.gameObject.SetActive(false);
			reraceButton.gameObject.SetActive(false);
		}
		else
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				leaderboardButton.gameObject.SetActive(true);
			}
			nextRaceButton.gameObject.SetActive(true);
			reraceButton.gameObject.SetActive(true);
		}

	}
	
	void HideRaceOver()
	{
		// Deactivating leaves the message subscription in place, so ShowRaceOver can turn the
		// object back on.
		panel.alpha = 0.0f;
		
		// turn object off
			gameObject.SetActive( false );
	}
	
	//clicking the leaderboard
	public void onLeaderboardButton()
	{
		// This guard matches the iPhone-only visibility of the leaderboard button.
		if(Application.platform != RuntimePlatform.IPhonePlayer) return;
		
		GameCenterAPI.Instance.ShowLeaderboardWithID(game.CurrentRace.leaderBoardRaceID.ToString());
	}
	
	// clicking rerace
	public void onReraceButton()
	{
		SetAlphasOnRaceResults(0.0f);
		// Restoring double scale lets the next ShowRaceOver play the same shrink-in.
		finishText.transform.localScale = new Vector3(2,2,2);
		position.transform.localScale = new Vector3(2,2,2);
		
		game.CurrentMenuState = GameSystem.GameMenuState.preRace;
		// preRace is not postRace, so when this controller's own handler receives this message it
		// takes the default branch and hides the results screen.
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
		Message(GameGUIController.RESET_RACE, this, this);
	}
	
	public void OnNextRaceButton()
	{
		// game moves to the next race before the fade-out message is sent.
		game.NextRace();
		
		Message(Common.FADE_OUT, this, this);
	}
	
	// go back to mode select
	void SwitchToModeSelect()
	{
		// Same sequence as onReraceButton, but it targets mode select and leaves the sprite scales
		// alone.
		game.CurrentMenuState = GameSystem.GameMenuState.modeSelect;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
		Message(GameGUIController.RESET_RACE, this, this);
	}
	
	// Send message using unitymessaging, passes tokens and data around the app
	private void Message(string token, object sender, object message)
	{
		// The message system is fetched on every call.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}		
	
}

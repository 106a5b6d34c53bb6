/*
 * Plays the pre-race intro and then shows the race start controls. A MENU_STATE_CHANGE into
 * preRace starts ShowVS. After a one-second wait, ShowVS hides the buttons, bounces the VS icon
 * and the current opponent into place, holds them for two seconds and slides them out. It then
 * calls ShowPanel, which fades in the Race button and the best time. Race then moves the game to
 * the countdown.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;

public class PreRaceController : MonoBehaviour
{
	// Panel holding VS icon and box reveal
	public UIPanel panel;
	
	public static string SHOW_RACE_SELECT = "ShowPanel";
	public static string HIDE_RACE_SELECT = "HideButtons";
	public UILabel bestRaceLabel;
	
	private UISprite vsIcon;
	private UISprite opponentIcon;
	private UILabel opponentName;
	private UISprite BestRace;
	private UISprite RaceButton;
	
	private IEnumerator coroutine;
	private GameSystem game;
	
	void OnDestroy()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;	
	}		
	
   // Use this for initialization
	void Awake ()
	{
		// The handler is subscribed here in Awake and removed in OnDestroy.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		vsIcon = transform.Find("VS").GetComponent<UISprite>();
		opponentIcon = transform.Find("Opponent").GetComponent<UISprite>();
		opponentName = transform.Find("Opponent/Name/Label").GetComponent<UILabel>();
		BestRace = transform.Find("Best Race").GetComponent<UISprite>();
		RaceButton = transform.Find("Race Button").GetComponent<UISprite>();
	}
	
	private void HandleMessagingOnGenericMessage (Message message)
	{
		switch (message.token)
		{
			// if we are changing to the next menu state..
			case string t when t == Common.MENU_STATE_CHANGE:
			{
				// switch to new game menu state
				switch (game.CurrentMenuState)
				{
					// if the new menu state is pre race...
					case GameSystem.GameMenuState.preRace:
					{
						// The enumerator is kept so that ShowPanel can stop this run.
						coroutine = ShowVS();
						StartCoroutine(coroutine);
						
						break;
					}
				}
				
				break;
			}
		}
	}
	
	
	// Show VS anim
	private IEnumerator ShowVS()
	{
		// The sequence is a 1 s wait, the bounce in, a 2 s hold counted from the start of the
		// bounce, and a 0.5 s slide out: about 3.5 s in total.
		yield return new WaitForSeconds(1f);

		HideButtons();
		
		panel.alpha = 1.0f;
		
		// A previous ShowPanel deactivated both icons, so they are reactivated and made opaque
		// before they move.
		if(!vsIcon.gameObject.activeSelf || !opponentIcon.gameObject.activeSelf)
		{
			vsIcon.gameObject.SetActive(true);
			vsIcon.alpha = 1f;
			
			opponentIcon.gameObject.SetActive(true);
			opponentIcon.alpha = 1f;
		}
		
		opponentName.text = game.CurrentRace.opponentName;
		opponentIcon.spriteName = game.CurrentRace.opponentIcon;
		
		// Each icon moves from its current local position, so on later runs the icons come in from
		// the ±1000 positions where the last run left them.
		TweenPosition tween = TweenPosition.Begin(vsIcon.gameObject, 1f, new Vector3(-200f, 0f, 0f));
		tween.method = UITweener.Method.BounceIn;
		
		tween = TweenPosition.Begin(opponentIcon.gameObject, 1f, new Vector3(200f, 0f, 0f));
		tween.method = UITweener.Method.BounceIn;
		
		yield return new WaitForSeconds(2f);
		TweenPosition.Begin(vsIcon.gameObject, 0.5f, new Vector3(-1000f, 0f, 0f));
		TweenPosition.Begin(opponentIcon.gameObject, 0.5f, new Vector3(1000f, 0f, 0f));
		yield return new WaitForSeconds(0.5f);
		ShowPanel();
		
	}
	
	// Show the panel
	void ShowPanel()
	{
		// ShowPanel is the last step of ShowVS, so this stops the very sequence that called it.
		StopCoroutine(coroutine);
		
		vsIcon.gameObject.SetActive(false);
		opponentIcon.gameObject.SetActive(false);
		
		// The buttons are reactivated at alpha 0 so the 1 s alpha tweens below fade them in.
		if(!RaceButton.gameObject.activeSelf || !BestRace.gameObject.activeSelf)
		{
		RaceButton.gameObject.SetActive(true);
		RaceButton.alpha = 0.0f;
		
		BestRace.gameObject.SetActive(true);
		BestRace.alpha = 0.0f;
		}
		
		
		// A best time of zero or less is shown as the dashed placeholder.
		if(game.CurrentRace.bestRaceMS <= 0.0f)
		{
			bestRaceLabel.text = "BEST RACE\n--:--:--";
		}
		else
		{
			bestRaceLabel.text = "BEST RACE\n" + CaltaNex.SecondsToMinutesConverter.ConvertSecondsToMinutes(game.CurrentRace.bestRaceMS);
		}
		
		// animate buttons
		TweenAlpha.Begin(RaceButton.gameObject, 1f, 1f);
		TweenAlpha.Begin(BestRace.gameObject, 1f, 1f);
	}
	
	void HideButtons()
	{
		// The objects are deactivated as soon as these fades start, so they disappear without
		// waiting out the 0.3 s.
		TweenAlpha.Begin(RaceButton.gameObject, 0.3f, 0f);
		TweenAlpha.Begin(BestRace.gameObject, 0.3f, 0f);
		
		RaceButton.gameObject.SetActive(false);
		BestRace.gameObject.SetActive(false);
	}
	
	// Clicking race button
	public void Race ()
	{
		HideButtons();
		
		// The state is set on game before the message is sent, because handlers read
		// game.CurrentMenuState.
		game.CurrentMenuState = GameSystem.GameMenuState.countdown;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
		Message(GameGUIController.SET_GAME_MODE, this, Common.GAME_MODE_RACE);
	}
	
	// Send message using unitymessaging, passes tokens and data around the app
	private void Message(string token, object sender, object message)
	{
		// The message system is fetched on every call.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}

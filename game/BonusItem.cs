/*
 * Drives one bonus reward card on the post-race screen. SetData fills the card's title,
 * description, text colour and its one visible icon from a BonusData. Show and Hide switch the
 * card's panel on and off. PlayClip plays the clip that SetData chose, at the sound manager's
 * effects volume. OnEnable caches the child widgets, so it must have run before SetData is called.
 */
using UnityEngine;
using BrakeToWinModel;

public class BonusItem : MonoBehaviour
{
	/// <summary>
	/// These are the kinds of bonus a card can show. SetData has cases only for race, levelUp and
	/// car, so any other kind leaves the card as it was.
	/// </summary>
	public enum ItemType
	{
		levelUp,
		ticket,
		colour,
		track,
		race,
		car
	}
	
	private ItemType itemType;
	public AudioClip levelUpSound;	
	public AudioClip carUnlockSound;	

	
	private UILabel	titleLabel;
	private UILabel descLabel;

	private UISprite levelUpIcon;
	private UISprite ticketIcon;
	private UISprite unlockCarIcon;
	private UISprite unlockColourBg;
	private UISprite unlockColourIcon;
	private UISprite unlockTrackIcon;
	private UISprite xpIcon;
	private UISprite cashIcon;
	private UISprite opponentIcon;
	
	private Color[] textColour;
	
	private UISprite icon;
	
	/// <summary>
	/// Each child is found by its exact name every time the object is enabled. If a child is
	/// missing, the chained GetComponent call throws.
	/// </summary>
	void OnEnable()
	{
		titleLabel = transform.FindChild("Title Label").GetComponent<UILabel>();
		descLabel = transform.FindChild("Description Label").GetComponent<UILabel>();

		levelUpIcon = transform.FindChild("LevelUp Icon Sprite").GetComponent<UISprite>();
		ticketIcon = transform.FindChild("Ticket Icon Sprite").GetComponent<UISprite>();
		unlockCarIcon = transform.FindChild("UnlockCar Icon Sprite").GetComponent<UISprite>();
		unlockColourBg = transform.FindChild("UnlockColour Tile").GetComponent<UISprite>();
		unlockColourIcon = transform.FindChild("UnlockColour Icon Sprite").GetComponent<UISprite>();
		unlockTrackIcon = transform.FindChild("UnlockTrack Icon Sprite").GetComponent<UISprite>();
		xpIcon = transform.FindChild("XP Icon Sprite").GetComponent<UISprite>();
		cashIcon = transform.FindChild("Cash Icon Sprite").GetComponent<UISprite>();
		opponentIcon = transform.FindChild("Current Opponent Sprite").GetComponent<UISprite>();
		
		// Looping is off, so PlayClip sounds the clip once per call.
		audio.loop = false;
	}
	
	// Show this component
	public void Show()
	{
		this.GetComponent<UIPanel>().alpha = 1.0f;
	}
	
	public void PlayClip()
	{
		// The volume is read again from the sound manager on each play, so a change to the effects
		// setting applies from the next card.
		SoundManager soundManager = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		audio.volume = soundManager.DefaultSoundFX;
		audio.Play();
	}
	
	// Hide this component
	public void Hide()
	{
		this.GetComponent<UIPanel>().alpha = 0.0f;
	}	
	
	public void SetData(BonusData _data)
	{
		// Each handled case hides every icon first and then shows one, so a card reused for a
		// different kind never shows two icons.
		switch(_data.type)
		{
			case ItemType.race:
			{
				titleLabel.text = _data.name;
				HideIconSprites();
				opponentIcon.spriteName = _data.iconName;
				opponentIcon.alpha = 1.0f;
				// The race case takes both the title and the icon name from the data and sets no
				// clip, so PlayClip plays whatever clip an earlier case left.
				descLabel.color = new Color(1.0f, 0.39215687f, 0.39215687f);
				descLabel.text = _data.desc;
			}
			break;
			
			case ItemType.levelUp:
			{
				titleLabel.text = "Level Up!";
				HideIconSprites();
				levelUpIcon.alpha = 1.0f;
				descLabel.color = new Color(1.0f, 0.6431373f, 0.07058824f);
				// For levelUp, desc holds the new level as text. For example, "7" gives "You
				// reached level 7".
				descLabel.text = "You reached level " + _data.desc;
				audio.clip = levelUpSound;
			}
			break;
			
			case ItemType.car:
			{
				titleLabel.text = "Unlocked a new Car!";
				HideIconSprites();
				unlockCarIcon.alpha = 1.0f;
				audio.clip = carUnlockSound;
				
				string sprName = "portraits - unknown";
				// Names with no case, including null, keep the unknown portrait.
				switch(_data.desc)
				{
					case "XG5 Muscle": 		sprName = "portrait - challenger"; 		break;
					case "DV9 Avenger":		sprName = "portrait - aston"; 			break;
					
					case "The Kactus Kid":	sprName = "boss - kactus kid";			break;
					case "The Prickley Bros": sprName = "boss - prickley bros";		break;
					case "Reginald Rocket": sprName = "boss - reginald rocket";		break;
					case "Pierre Penguin": 	sprName = "boss - pierre penguin";		break;
					case "Igor Icecrusher": sprName = "boss - ivor icecrusher";		break;
					case "Frostbeard": 		sprName = "boss - icebeard"; 			break;
					default:
						sprName = "portraits - unknown";
						break;
				}
				
				unlockCarIcon.spriteName = sprName;
				descLabel.color = new Color(1.0f, 0.6431373f, 0.07058824f);
				descLabel.text = "You can now drive the " + _data.desc + "! Head back to the garage to change your car.";
			}
			break;
		}
	}
	
	/// <summary>
	/// Every icon sprite the card owns is zeroed here. A new icon added to the card must be added
	/// here as well, or it stays visible from one card to the next.
	/// </summary>
	private void HideIconSprites()
	{
		levelUpIcon.alpha = 0.0f;
		ticketIcon.alpha = 0.0f;
		unlockCarIcon.alpha = 0.0f;
		unlockColourBg.alpha = 0.0f;
		unlockColourIcon.alpha = 0.0f;
		unlockTrackIcon.alpha = 0.0f;
		xpIcon.alpha = 0.0f;
		cashIcon.alpha = 0.0f;
		opponentIcon.alpha = 0.0f;
	}
	
	// Send message using unitymessaging, passes tokens and data around the app
	private void Message(string token, object sender, object message)
	{
		// The message system is looked up on each call rather than cached.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}	
}

/*
 * Plays the race-start countdown when a START_COUNTDOWN message arrives: the number sprite steps
 * through 3, 2, 1 and "go" one second apart, each popping from a small scale up to full size. At
 * 3.25 seconds it fades "go" and dispatches START_RACE. At about 4 seconds it hides and
 * deactivates itself. The coroutine is started and stopped by its string name, so ShowCountdown,
 * ResetCountdown and HideCountdown can all act on the same running sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;
public class CountdownGUI : MonoBehaviour {

	public static string START_COUNTDOWN = "startCountdown";
	
	Transform objTransform;
	GameObject thisGameObject;
	public UISprite numberSprite;
	public UIPanel panel;

	Dictionary<string, string> SPRITE_NAMES = new Dictionary<string, string>();
	
	void OnDestroy () {

		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.OnGenericMessage -= HandleMessagingOnGenericMessage;

	}
	/// <summary>
	/// Subscribing here and unsubscribing only in OnDestroy keeps the handler live while
	/// HideCountdown leaves the object inactive, which is how a later START_COUNTDOWN can wake it.
	/// </summary>
	void Start () {
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		
		objTransform = transform;
		thisGameObject = objTransform.gameObject;

		SPRITE_NAMES.Add("3", "countdown-3");
		SPRITE_NAMES.Add("2", "countdown-2");
		SPRITE_NAMES.Add("1", "countdown-1");
		SPRITE_NAMES.Add("go", "countdown-go");




		panel.alpha = 0;
		HideCountdown();
		
	}
	
	private void HandleMessagingOnGenericMessage(Message message)
	{
		
		if(message.token == Common.MENU_STATE_CHANGE){
			
			GameSystem _game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			GameSystem.GameMenuState _state = _game.CurrentMenuState;
			
			switch (_state)
			{
			case GameSystem.GameMenuState.countdown:
				break;
				
			default:
				break;
			}
			
		}
		else
		{
			
		}
		
		if(message.token == START_COUNTDOWN){
			
			// Unity cannot start a coroutine on an inactive GameObject, so the object is activated
			// before StartCoroutine.
			if(!thisGameObject.activeSelf){
				thisGameObject.SetActive(true);
			}

			ShowCountdown();
			StartCoroutine("StartCountDown");
			
		}
		
	}

	
	private void ShowCountdown(){
	
		if(!thisGameObject.activeSelf){
			thisGameObject.SetActive(true);
		}
		panel.alpha = 1;
		panel.enabled = true;
	}
	
	private void HideCountdown(){


		panel.alpha = 0;
		panel.enabled = false;
		ResetCountdown();
		thisGameObject.SetActive(false);

	}
	
	private void ResetCountdown(){


		// Stopping by name matches the string-started coroutine; when HideCountdown runs at the
		// end of StartCountDown, this stops that same coroutine at its last step.
		StopCoroutine("StartCountDown");

		numberSprite.alpha = 0;


	}
	
	
	private IEnumerator StartCountDown(){
		
		ShowCountdown();
		SoundManager sound = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		// Uses the attached AudioSource, set to the SoundManager's default effects volume before
		// the countdown sound plays.
		audio.volume = sound.DefaultSoundFX;
		//Audio
		audio.Play();
		
		UpdateSprite(SPRITE_NAMES["3"]);
		TweenScale.Begin(numberSprite.gameObject,0.25f,new Vector3(1,1,1));
		yield return new WaitForSeconds(1);
		
	
		
		UpdateSprite(SPRITE_NAMES["2"]);
		TweenScale.Begin(numberSprite.gameObject,0.25f,new Vector3(1,1,1));
		yield return new WaitForSeconds(1);
		
		
		
		UpdateSprite(SPRITE_NAMES["1"]);
		TweenScale.Begin(numberSprite.gameObject,0.25f,new Vector3(1,1,1));
		yield return new WaitForSeconds(1);
		
		UpdateSprite(SPRITE_NAMES["go"]);
		TweenScale.Begin(numberSprite.gameObject,0.25f,new Vector3(1,1,1));
		// Timeline so far: 3 at 0 s, 2 at 1 s, 1 at 2 s, go at 3 s; the fade and the START_RACE
		// message follow at 3.25 s.
		yield return new WaitForSeconds(0.25f);
		
		TweenColor.Begin(numberSprite.gameObject,0.75f,new Color(255,255,255,0));
		
		Message (GameGUIController.START_RACE,this,this);
		
		yield return new WaitForSeconds(0.75f);
		panel.enabled = false;
		
		
		HideCountdown();
		
	}
	private void UpdateSprite(string _spritename){


		numberSprite.spriteName = _spritename;
		numberSprite.MakePixelPerfect();
		
		// Every new sprite restarts at 0.4 scale so the following TweenScale to 1 gives each
		// number the same 0.25 s pop.
		numberSprite.transform.localScale = new Vector3(0.4f,0.4f,1);
		numberSprite.alpha = 1;

	}


	void Message(string token, object sender, object message)
	{
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.DispatchMessage(token,sender,message);
	}
}

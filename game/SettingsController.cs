/*
 * Runs the settings panel, keeping the music and sound effects sliders and mute toggles in step
 * with GameSettingsManager. Start hides the background quad and starts SetVolume, which waits
 * until GameSystem reports the player initialized, loads the saved volumes and then deactivates
 * the panel. A PLAYER_CONFIGURED message restarts that load, and MENU_STATE_CHANGE shows the panel
 * in the settings state and hides it in any other. The slider, button and toggle handlers write
 * changes to GameSettingsManager and mirror them in the toggles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using BrakeToWinModel;

public class SettingsController : MonoBehaviour
{
	#region EventHandlers	
	public static string SHOW_SETTINGS = "showSettings";	
	public static string HIDE_SETTINGS = "hideSettings";	
	#endregion
	
	#region Components		
	public UISlider MusicVolume;	
	public UISlider SFXVolume;
	
	public UIToggle MusicToggle;
	public UIToggle SoundFXToggle;
	#endregion
	
	#region Fields
	
	private GameSystem game;	
	private UIPanel panel;
	
	private Transform objTransform;
	private GameObject thisGameObject;
	
	private GameObject bgquad;

	#endregion	
	
	void OnEnable()
	{
		// Refreshes both sliders each time the panel becomes active.
		SFXVolume.ForceUpdate();
		MusicVolume.ForceUpdate();
	}
	
	
	void Start ()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;	
		ms.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		objTransform = transform;
		thisGameObject = gameObject;
		
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;		
		
		// Needs a child named "Quad"; it is shown only while the panel is visible.
		bgquad = transform.Find("Quad").gameObject;
		bgquad.SetActive(false);		
		
		panel = gameObject.GetComponent<UIPanel>();
		// Started by name so the PLAYER_CONFIGURED handler can stop it by the same name.
		StartCoroutine("SetVolume");
	}
	
	
	private void OnDestroy()
	{	
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;	
		ms.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	IEnumerator SetVolume()
	{
		// Polls once per frame until the player is initialized.
		while(!game.playerInitialized){
			yield return null;
		}	
		
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;		
		MusicVolume.value = settings.GetMusicVolume();		
		
		MusicVolumeCheck(MusicVolume.value);
		
		SFXVolume.value = settings.GetSoundFXVolume();	
		// The panel stays hidden after loading until a menu change shows it.
		thisGameObject.SetActive(false);
	}
	
	
	private void HandleMessagingOnGenericMessage (Message message)
	{
		// Messages with a null payload are ignored whatever their token, MENU_STATE_CHANGE
		// included.
		if(message.message == null) {
			return;
		}
		
		if(message.token == Common.PLAYER_CONFIGURED) {
			if(!thisGameObject.activeSelf) {
				// Unity cannot start a coroutine on an inactive object, so the panel is activated
				// first.
				thisGameObject.SetActive(true);
			}		
			
			// Stopping first keeps two loaders from running at once.
			StopCoroutine("SetVolume");
			StartCoroutine("SetVolume");	
		}
		
		
		if(message.token == Common.MENU_STATE_CHANGE)
		{	
			GameSystem.GameMenuState state = game.CurrentMenuState;
			
			switch(state) {
				case GameSystem.GameMenuState.settings:
					ShowPanel();
					break;
				default:
					HidePanel();
					break;					
			}			
		}		
	}
					
	public void SetMusicVolume(float volume)
	{		
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
				
		if(settings == null) {
			return;
		}
		
		settings.SetVolumeMusic(volume);
		
		MusicVolumeCheck(volume);
	}
	
	public void SetSFXVolume(float volume)
	{		
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		
		settings.SetVolumeFX(volume);
		SoundFXVolumeCheck(volume);
	}
	
	public void IncreaseMusicVolume()
	{
	
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		float volume = settings.GetMusicVolume();
		// Each step moves the stored volume by 0.1, e.g. 0.5 to 0.6; the slider then shows the
		// value read back from the manager, not the local sum.
		settings.SetVolumeMusic(volume += .1f);		
		MusicVolume.value = settings.GetMusicVolume();		
		
		MusicVolumeCheck(MusicVolume.value);
		
	}
	
	public void DecreaseMusicVolume()
	{
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		float volume = settings.GetMusicVolume();
		settings.SetVolumeMusic(volume -= .1f);		
		MusicVolume.value = settings.GetMusicVolume();			
	
		MusicVolumeCheck(MusicVolume.value);
	}
	
	public void IncreaseSFXVolume()
	{
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		float volume = settings.GetSoundFXVolume();
		settings.SetVolumeFX(volume+=.1f);
		SFXVolume.value = settings.GetSoundFXVolume();	
		SoundFXVolumeCheck(SFXVolume.value);
	}
	
	public void DecreaseSFXVolume()
	{
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		float volume = settings.GetSoundFXVolume();
		settings.SetVolumeFX(volume-=.1f);
		SFXVolume.value = settings.GetSoundFXVolume();	
		SoundFXVolumeCheck(SFXVolume.value);
	
	}	
	
	public void ToggleMuteMusic() 
	{
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		// When muted, the slider goes to 0.5 and the toggle on without the manager being called
		// here; otherwise MuteMusic runs and the slider goes to 0.
		if(settings.IsMusicMute()) {	
			MusicVolume.value = 0.5f;
			MusicToggle.value = true;
		} else {	
			settings.MuteMusic();	
			MusicVolume.value = 0;
			MusicToggle.value = false;		
		}
	}
	
	public void ToggleMuteSFX() 
	{
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		if(settings.IsSoundFXMute()) {	
			SFXVolume.value = 0.5f;
			SoundFXToggle.value = true;
		} else {	
			settings.MuteFX();	
			SFXVolume.value = 0;
			SoundFXToggle.value = false;		
		}
	}
	
	private void ShowPanel()
	{		
		if(!thisGameObject.activeSelf) {
			thisGameObject.SetActive(true);
		}
		
		GameSettingsManager settings = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
		// The saved levels are shown, since the loader is stopped when a menu change hides the panel.
		MusicVolume.value = settings.GetMusicVolume();
		SFXVolume.value = settings.GetSoundFXVolume();
		// A muted channel is muted again and its slider set to 0, so the toggle check below turns
		// it off.
		if(settings.IsMusicMute()) {	
			settings.MuteMusic();	
			MusicVolume.value = 0;
		}
		
		MusicVolumeCheck(MusicVolume.value);
		
		if(settings.IsSoundFXMute()) {	
			settings.MuteFX();	
			SFXVolume.value = 0;
			SoundFXToggle.value = false;
		} 
		
		SoundFXVolumeCheck(SFXVolume.value);
		
		bgquad.SetActive(true);
		panel.alpha = 1;
	}
	
	private void HidePanel ()
	{	
		panel.alpha = 0;
		bgquad.SetActive(false);
		thisGameObject.SetActive(false);
		
		// In the preProfile and profile states the panel hides without freezing player data; in
		// every other state FreezePlayerData runs.
		if(game.CurrentMenuState == GameSystem.GameMenuState.preProfile || game.CurrentMenuState == GameSystem.GameMenuState.profile) {
			return;
		} 
		
		game.FreezePlayerData();
	}
	
	private void MusicVolumeCheck(float volume)
	{
		// The toggle is on for any volume above 0 and off at 0 or below.
		if(volume <= 0) {
			MusicToggle.value = false;
		} else {
			MusicToggle.value = true;
		}	
	}
	
	private void SoundFXVolumeCheck(float volume)
	{
		if(volume <= 0) {
			SoundFXToggle.value = false;
		} else {
			SoundFXToggle.value = true;
		}	
	}
		
	private void Message(string token, object sender, object message)
	{	
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);		
	}	
}

/*
 * Reads and changes the GameSettingsData passed to InitialiseManager, which must run first because
 * every other method dereferences it. The volume setters clamp the value, derive the mute flag and
 * broadcast SOUND_LEVELS_UPDATED with this manager as payload, while the video toggles broadcast
 * EVERYPLAY_BUTTON_TOGGLE. Tutorials are found by comparing Guid strings, and marking one as
 * viewed ends with a call to FreezePlayerData on the GameSystem.
 */
using System;
using System.Collections.Generic;
using BrakeToWinModel;
using UnityEngine;

public class GameSettingsManager
{
	GameSettingsData m_gameSettingsData;

    public GameSettingsManager()
    {
    }

	public void InitialiseManager(GameSettingsData gameSettings)
	{
		m_gameSettingsData = gameSettings;
	}

	//=========================================================
	public bool IsGameRecordingVideo()
	{
		return m_gameSettingsData.recordVideo;
	}

	/// <summary>
	/// Both video methods send the same toggle message with no state attached, and the new value
	/// can be read through IsGameRecordingVideo.
	/// </summary>
	public void RecordVideo()
	{
		m_gameSettingsData.recordVideo = true;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.EVERYPLAY_BUTTON_TOGGLE);
	}

	public void DoNotRecordVideo()
	{
		m_gameSettingsData.recordVideo = false;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.EVERYPLAY_BUTTON_TOGGLE);
	}


	//===========================================================
	//sound managing
	public void SetVolumeMusic(float volume)
	{
		// A value above SOUND_MAX_VOLUME is lowered to it, and a value below SOUND_MIN_VOLUME is
		// raised to it. Values within the range pass unchanged.
		if (volume > Common.SOUND_MAX_VOLUME)
		{
			volume = Common.SOUND_MAX_VOLUME;
		}
		else if (volume < Common.SOUND_MIN_VOLUME)
		{
			volume = Common.SOUND_MIN_VOLUME;
		}

		m_gameSettingsData.volumeMusic = volume;

		// The mute flag follows the stored value exactly: only 0f sets it, so any nonzero volume,
		// however small, clears it.
		if (m_gameSettingsData.volumeMusic == 0f)
			m_gameSettingsData.volumeMusicMute = true;
		else m_gameSettingsData.volumeMusicMute = false;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.SOUND_LEVELS_UPDATED, this);
	}

	public void SetVolumeFX(float volume)
	{
		if (volume > Common.SOUND_MAX_VOLUME)
		{
			volume = Common.SOUND_MAX_VOLUME;
		}
		else if (volume < Common.SOUND_MIN_VOLUME)
		{
			volume = Common.SOUND_MIN_VOLUME;
		}
		
		m_gameSettingsData.volumeSoundFX = volume;
		
		if (m_gameSettingsData.volumeSoundFX == 0f)
			m_gameSettingsData.volumeSoundFXMute = true;
		else m_gameSettingsData.volumeSoundFXMute = false;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.SOUND_LEVELS_UPDATED, this);
	}

	/// <summary>
	/// Setting the volume to 0f keeps it consistent with the mute rule used by SetVolumeMusic.
	/// </summary>
	public void MuteMusic()
	{
		m_gameSettingsData.volumeMusic = 0f;
		m_gameSettingsData.volumeMusicMute = true;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.SOUND_LEVELS_UPDATED, this);
	}

	public void MuteFX()
	{
		m_gameSettingsData.volumeSoundFX = 0f;
		m_gameSettingsData.volumeSoundFXMute = true;

		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.SOUND_LEVELS_UPDATED, this);
	}

	public float GetMusicVolume()
	{
		return m_gameSettingsData.volumeMusic;
	}

	public float GetSoundFXVolume()
	{
		return m_gameSettingsData.volumeSoundFX;
	}

	public bool IsMusicMute()
	{
		return m_gameSettingsData.volumeMusicMute;
	}

	public bool IsSoundFXMute()
	{
		return m_gameSettingsData.volumeSoundFXMute;
	}

	//tutorial messages to display when player drives past the trigger
	public List<TutorialDataModel> GetAllExistingTutorialsAsAList()
	{
		return m_gameSettingsData.totalTutorialsList;
	}

	public TutorialDataModel GetTutorialFromGuid(System.Guid guid)
	{
		for (int i = 0; i < m_gameSettingsData.totalTutorialsList.Count; i++)
		{
			// Compares the string forms of the two Guids and returns the first match, or null when
			// no entry matches.
			if (m_gameSettingsData.totalTutorialsList[i].modelID.ToString() == guid.ToString())
				return m_gameSettingsData.totalTutorialsList[i];
		}
		
		return null;
	}

	public void SetTutorialToViewed(System.Guid guid)
	{
		bool foundTutorial = false;
		
		for (int i = 0; i < m_gameSettingsData.totalTutorialsList.Count; i++)
		{
			if (m_gameSettingsData.totalTutorialsList[i].modelID.ToString() == guid.ToString())
			{
				m_gameSettingsData.totalTutorialsList[i].viewed = true;
				foundTutorial = true;
				break;
			}
		}
		
		// Only the log line differs between the two cases, and FreezePlayerData below runs even
		// when no tutorial was marked.
		if (!foundTutorial)
		{
			Debug.Log("Could not find the tutorial");
		}
		else
		{
			Debug.Log("Found tutorial");
		}

		GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		gameSystem.FreezePlayerData();
	}
}

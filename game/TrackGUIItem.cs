/*
 * Holds the widgets of one track card in the track-selection grid, assigned through public fields.
 * TrackSelectGUI creates each card, sets trackID and the text, and calls lockTrack or unlockTrack.
 * These toggle the play button and swap the lock message and icon for the best-time and progress
 * labels. PlayTrack starts loading by setting GameSystem to loadingForward and broadcasting that
 * state.
 */
using UnityEngine;
using System;
using CaltaNex;
using BrakeToWinModel;

public class TrackGUIItem : MonoBehaviour {

    public UILabel trackName;
    public UISprite trackImage;

    public UILabel unlockMessage;

    public UISprite unlockIcon;

    public UILabel bestRaceLabel;
    public UILabel bestRaceResult;

    public UILabel bestLapLabel;
    public UILabel bestLapResult;

    public UILabel challengeProgress;
    public UILabel careerProgress;

    public UIButton playTrackButton;

    public Guid trackID;

    GameSystem game;
    MessageSystem messaging;

    void OnEnable()
    {

        // Message uses the MessageSystem fetched here, so PlayTrack works only once the card has
        // been enabled.
        messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

    }

    //Just strip the stuff we need out. If not unlocked, disable button and show lock icon + message
    public void lockTrack()
    {
        playTrackButton.isEnabled = false;
        unlockMessage.alpha = 1;
        unlockIcon.alpha = 1;
        bestRaceLabel.alpha = 0;
        bestRaceResult.alpha = 0;
        bestLapLabel.alpha = 0;
        bestLapResult.alpha = 0;
        challengeProgress.alpha = 0;
        careerProgress.alpha = 0;
    }

    public void unlockTrack()
    {
        playTrackButton.isEnabled = true;
        unlockMessage.alpha = 0;
        unlockIcon.alpha = 0;
        bestRaceLabel.alpha = 1;
        bestRaceResult.alpha = 1;
        bestLapLabel.alpha = 1;
        bestLapResult.alpha = 1;
        challengeProgress.alpha = 1;
        careerProgress.alpha = 1;
    }

    public void PlayTrack()
    {
        Debug.Log("TrackGUIItem.PlayTrack");

        // Checked only in the Editor: there the game scene needs a GameObject named
        // ContextLauncher.
        if (Application.isEditor && GameObject.Find("ContextLauncher") == null)
        {
            Debug.LogError("Cannot load game scene: no context launcher (make sure you are running the splash.scene?)");
            return;
        }

        // Very rough way of choosing which tip to show on the loading screen
        GameSystem.tipIndex = UnityEngine.Random.Range(0,3);
		
        game.CurrentMenuState = GameSystem.GameMenuState.loadingForward;
        Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.loadingForward);
    }

    //send high-low level mesages
    private void Message(string token, object sender, object message)
    {
        messaging.DispatchMessage(token, sender, message);
    }
}

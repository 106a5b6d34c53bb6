/*
 * Shows the grid of track cards only in the trackSelect menu state and hides it in all other
 * states. AddTrack builds the cards from TrackDataModel payloads, and a TRACKS_UNLOCKED message
 * unlocks them all at once. Subscriptions are made in OnEnable and removed in OnDisable, and Start
 * waits for GameSystem.playerInitialized before hiding the panel. Hiding only clears the alpha and
 * slides the grid away, so the object stays enabled and keeps receiving messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BrakeToWinModel;

public class TrackSelectGUI : MonoBehaviour {

    public UIPanel menuPanel;

    //Track GUI elements
    public GameObject trackGUIPrefab;
    public SpringPanel springPanel;
    public UIGrid grid;

    public PipGrid pipGrid;

    public GameObject pipPrefab;

    public UICenterOnChild centerOnChild;

    public int trackIndex;

	private GameSystem game;
    private MessageSystem messaging;

	private UIPanel panel;

    /// <summary>
    /// The card added most recently; SetLastBoss writes to it, so it must run right after the
    /// AddTrack for that card.
    /// </summary>
    private TrackGUIItem itemData;


    void OnEnable()
    {
        game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.OnGenericMessage += HandleMessagingOnGenericMessage;

        panel = this.gameObject.GetComponent<UIPanel>();


        centerOnChild.onFinished += OnFinishedSpringPanel;

    }



    void OnDisable()
    {
        messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;

        centerOnChild.onFinished -= OnFinishedSpringPanel;
    }

    void Awake()
    {
        // Fixed spacing of 363 by 450 between card positions in the grid.
        grid.cellWidth = 363f;
        grid.cellHeight = 450f;
    }

    IEnumerator Start()
    {
        while (!game.playerInitialized)
        {
            yield return null;
        }
        HideTrackSelect();
    }

    //Message hanlders
    void HandleMessagingOnGenericMessage(Message message)
    {
        // Messages with a null payload are dropped before any token is checked, so a state change
        // or unlock sent without a payload is ignored.
        if (message.message == null) return;
		
        if (game == null) game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

        if (message.token == Common.MENU_STATE_CHANGE)
        {
            switch (game.CurrentMenuState)
            {
                case GameSystem.GameMenuState.trackSelect:
                    {
                        ShowTrackSelect();
                        break;
                    }
                default:
                    {
                        HideTrackSelect();
                        break;
                    }
            }
            
        }
        if (message.token == Common.TRACKS_UNLOCKED)
        {
            RefreshTracks();
        }
    }

    void RefreshTracks()
    {
        // Unlocks every card under the grid, whatever each track's data says;
        // GetComponentsInChildren with no arguments skips inactive cards.
        TrackGUIItem[] trackItems = grid.gameObject.GetComponentsInChildren<TrackGUIItem>();
        foreach (TrackGUIItem trackItem in trackItems)
        {
            trackItem.unlockTrack();
        }
    }

    void ShowTrackSelect()
    {
        panel.alpha = 1;
        StartCoroutine("Reposition");

		//tween the grid
		UIGrid grid = transform.FindChild("Grid").GetComponent<UIGrid>();
		// Slides the grid back to the origin over 0.2 s; HideTrackSelect moves it to x = 1000
		// instead.
		TweenPosition.Begin(grid.gameObject, 0.2f, new Vector3(0, 0, 0));
    }

    void HideTrackSelect()
    {
        panel.alpha = 0;
		trackIndex = 0;

		UIGrid grid = transform.FindChild("Grid").GetComponent<UIGrid>();
		TweenPosition.Begin(grid.gameObject, 0.2f, new Vector3(1000, 0, 0));
    }

    void AddTrack(object ob, bool cupLocked, int cupUnlockLevel)
    {
		TrackDataModel trackData = (TrackDataModel)ob;
		
		GameObject trackGUIItem = NGUITools.AddChild(grid.gameObject, trackGUIPrefab);
		trackGUIItem.name = trackData.name + " Panel";
		itemData = trackGUIItem.GetComponent<TrackGUIItem>();
		itemData.trackID = trackData.modelID;

		itemData.trackName.text = trackData.name;
		// Builds the sprite name from the track name, so "Harbour Run" becomes
		// "track-harbour-run".
		itemData.trackImage.spriteName = "track-" + trackData.name.Replace(" ", "-").ToLower();
		
		// 1) track is locked normally
		if (trackData.isLocked)
		{
			itemData.lockTrack();
			itemData.unlockMessage.text = "Beat the previous track to unlock!";
		}
		// 2) cup is locked
		if (cupLocked)
		{
			// Runs after the track-lock check, so when both locks apply, the cup message replaces
			// the track message.
			itemData.lockTrack();
			itemData.unlockMessage.text = "Unlock this cup at level " + cupUnlockLevel + "!";
		}
		// 3) unlocked and playable
		if (!cupLocked && !trackData.isLocked)
		{
			itemData.unlockTrack();
			// Stats and progress are filled only for playable cards; progress reads as current
			// race over total, for example "2/5".
			itemData.bestRaceResult.text = CaltaNex.SecondsToMinutesConverter.ConvertSecondsToMinutes(trackData.bestRaceMS);
			itemData.bestLapResult.text = CaltaNex.SecondsToMinutesConverter.ConvertSecondsToMinutes(trackData.bestLapMS);
			itemData.challengeProgress.text = trackData.currentChallengeRace + "/" + trackData.challengeDataModelList.Count;
			itemData.careerProgress.text = trackData.currentCareerRace + "/" + trackData.careerDataModelList.Count;
		}
    }

    void SetLastBoss(object ob)
    {
        string bossName = (string)ob;
        // Splits the message over three lines, with the boss name in the middle.
        itemData.unlockMessage.text = "Beat\n" + bossName + "\nto unlock";
    }

    IEnumerator Reposition()
    {

        springPanel.enabled = true;
        springPanel.strength = 500;
        springPanel.target = new Vector3(0, 0, 0);

        // The grid is laid out only after the end of the frame, and the spring panel is then aimed
        // at the origin again.
        yield return new WaitForEndOfFrame();

        grid.Reposition();

        if (springPanel != null)
        {
            springPanel.enabled = true;
            springPanel.target = new Vector3(0, 0, 0);
        }
    }

    void OnFinishedSpringPanel()
    {
        if (centerOnChild.centeredObject != null)
        {
        }
    }

    //send high-low level mesages
    private void Message(string token, object sender, object message)
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.DispatchMessage(token, sender, message);
    }
}

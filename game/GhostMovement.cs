/*
 * Replays a recorded ghost car alongside the player. On enable it loads the ghost's samples,
 * spreads extra time across them to match the race's target ghost time, places the ghost near the
 * first sample and announces it with GHOST_GENERATED. Messages drive its state: RESTART_RACE
 * resets the ghost, the lap-1 TIMES_UPDATED starts it moving, and lap 4 ends game mode. While
 * moving, each frame finds the pair of samples around the current lap time and eases the transform
 * towards the pose interpolated between them. In collectible mode the object disables itself and
 * ignores pause events.
 */
using System.Collections.Generic;
using UnityEngine;
using BrakeToWinModel;
using BriteNex;
using CaltaNex;

public class GhostMovement : MonoBehaviour
{
    /// <summary>
    /// Easing rate multiplied by Time.deltaTime. At 10 and 30 fps the ghost covers about a third of
    /// the remaining gap per frame.
    /// </summary>
    public float smooothingGhostPosition = 10;
    /// <summary>
    /// The same kind of easing rate, applied to rotation.
    /// </summary>
    public float smoothingGhostRotation = 10;
    [HideInInspector]
    private float increaseTime;
    private GhostMiniMapBehaviour m_ghostMiniMap;
    private GhostDataModel m_ghostDataModel;
    private List<GhostModel> m_ghostValues;
    private bool m_isGhostMoving;
    private MeshRenderer m_ghostRenderer;
    /// <summary>
    /// Index of the earlier sample in the current pair. Initialise also uses it to pick the start
    /// sample, so a value set in the Inspector moves the start.
    /// </summary>
    public int m_pace;
    private float m_deltaTime;
    Vector3 m_startPosition = Vector3.zero;
    private bool m_isGamePaused;
    public LapTimeModel m_lapTimeModel;
    private Transform ghostTransform;
    private bool m_isGameMode;

    private void Start()
    {

    }

    /// <summary>
    /// Called from OnEnable, so each enable reloads the samples, rebuilds the minimap helper and
    /// announces the ghost again. At least one sample is needed, because indexing at m_pace below
    /// fails on an empty list.
    /// </summary>
    private void Initialise()
    {
        ghostTransform = this.transform;
        m_lapTimeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;
        m_ghostRenderer = transform.GetComponent<MeshRenderer>();
        m_ghostDataModel = new GhostDataModel();
        m_ghostValues = new List<GhostModel>();
        if (m_lapTimeModel.IsLapMode())
        {
            m_deltaTime = 0.0f;
            increaseTime = 0.0f;
        }
        // add values to the local ghost list
        m_ghostValues.Clear();
        m_ghostValues.AddRange(m_ghostDataModel.GetGhostlapList());
        m_ghostMiniMap = new GhostMiniMapBehaviour(this.gameObject.GetComponent<GhostMovement>());
        // calculate the extra delta on each ghost step
        CalculateDeltaTime();

        m_startPosition.x = m_ghostValues[m_pace].GetPositionX();
        m_startPosition.y = m_ghostValues[m_pace].GetPositionY();
        m_startPosition.z = m_ghostValues[m_pace].GetPositionZ();

        // Fixed offset from the sample's position. The same m_startPosition is reused on restart
        // and on the return to pre-race.
        m_startPosition.x -= 2.0f;
        m_startPosition.z -= 4.0f;
        ghostTransform.position = m_startPosition;
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        // The payload is the ghost's file name.
        messageSystem.DispatchMessage(Common.GHOST_GENERATED, null, m_ghostDataModel.GetGhostFileName());
    }

    void OnEnable()
    {
        Initialise();
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        // Each enable adds one subscription, and OnDisable removes it with an equal delegate,
        // keeping the two paired.
        messageSystem.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);

        EventManagerJavaScript.onPause += HandlePause;

        GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        if (gameSystem.CurrentGameMode == GameSystem.GameMode.collectible)
        {
            // Deactivating here runs OnDisable, which removes the subscriptions just added.
            this.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
        // OnDisable releases the helper on every disable; the next Initialise builds a new one.
        m_ghostMiniMap.Release();

        EventManagerJavaScript.onPause -= HandlePause;
    } 

    public List<GhostModel> GetGhostData()
    {
        return m_ghostDataModel.GetGhostlapList();
    }

    public float GetActiveProcentageOnPath()
    {
        return m_ghostMiniMap.GetActiveProcentageOnPath();
    }

    void HandlePause(bool pauseValue)
    {
        GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        if (gameSystem.CurrentGameMode == GameSystem.GameMode.collectible)
        {
            return;
        }
        m_isGamePaused = pauseValue;
    }

    private void HandleMessagingOnGenericMessage(Message message)
    {
        GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        // reset the ghost if the user decides to restart the race
        if (message.token == Common.MENU_STATE_CHANGE)
        {
            // This runs before the collectible check, so entering pre-race puts the ghost back at
            // its start in every mode.
            switch (gameSystem.CurrentMenuState)
            {
                case GameSystem.GameMenuState.race:
                    break;
                case GameSystem.GameMenuState.preRace:
                    ghostTransform.position = m_startPosition;
                    break;
            }
        }

        if (gameSystem.CurrentGameMode == GameSystem.GameMode.collectible)
        {
            return;
        }

        // Rewinds to the start position and the first sample's rotation, shows the ghost again and
        // waits for lap 1 before it moves.
        if (message.token == Common.RESTART_RACE)
        {
            m_pace = 0;
            ghostTransform.position = m_startPosition;
            ghostTransform.rotation = new Quaternion(m_ghostValues[m_pace].GetRotationX(), m_ghostValues[m_pace].GetRotationY(), m_ghostValues[m_pace].GetRotationZ(), m_ghostValues[m_pace].GetRotationW());
            m_isGameMode = true;
            m_ghostDataModel.ResetNewRace();
            TurnOnGhostVisual();
            m_isGhostMoving = false;
        }

        // Start of the race
        if (message.token != Common.TIMES_UPDATED)
        {
            return;
        }

        // Outside lap mode, updates for laps 2 and 3 end here. Only laps 1 and 4 change state
        // below.
        if ((!m_lapTimeModel.IsLapMode() && m_lapTimeModel.GetLapNumber() == 3) ||
            (!m_lapTimeModel.IsLapMode() && m_lapTimeModel.GetLapNumber() == 2))
        {
            return;
        }

        if (m_lapTimeModel.GetLapNumber() == 1)
        {
            m_isGameMode = true;
            m_ghostDataModel.CheckList();
            m_pace = 0;
            // With no samples the ghost never starts moving, so MoveGhost never indexes an empty
            // list.
            if (m_ghostValues.Count == 0)
            {
                return;
            }
            m_isGhostMoving = true;
        }

        // end of the race
        if (m_lapTimeModel.GetLapNumber() == 4 && m_isGameMode)
        {
            m_isGameMode = false;
            m_ghostDataModel.CheckList();
        }
    }

    /// <summary>
    /// Spreads the gap between the race's target ghost time and the last sample's time over the
    /// samples, delaying sample i by i steps. Example: 11 samples with the last at 30 s and a
    /// target of 32 s give a step of 0.2 s, moving the last sample to 32 s and leaving the first
    /// where it is. GhostModel is a reference type, so the times change on the very objects the
    /// data model's list holds.
    /// </summary>
    private void CalculateDeltaTime()
    {
        increaseTime = CalculateTimeDifference();
        m_deltaTime = increaseTime / (m_ghostValues.Count - 1);
        // A zero step means nothing to shift, which is always the case outside race mode.
        if (m_deltaTime == 0.0f)
        {
            return;
        }

        for (int i = 0; i < m_ghostValues.Count; i++)
        {
            m_ghostValues[i].m_time += i * m_deltaTime;
        }
    }

    private float CalculateTimeDifference()
    {
        float output = 0.0f;

        GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        switch (gameSystem.CurrentGameMode)
        {
            case GameSystem.GameMode.race:
                RaceDataModel raceDataModel = RaceFactory.GetRaceDataModel(gameSystem.CurrentRace.modelID);
                // If the recording runs longer than the target, the result is negative and later
                // samples are pulled earlier.
                output = raceDataModel.opponentGhostTime - m_ghostValues[m_ghostValues.Count - 1].GetTime();
                break;
        }

        return output;
    }

    /// <summary>
    /// Moves m_pace forward until the next sample's time exceeds the lap time, then interpolates
    /// position and rotation by the fraction of that interval already passed. Example: samples at
    /// 1.0 s and 1.3 s with a lap time of 1.1 s give a fraction of 1/3.
    /// </summary>
    private void MoveGhost()
    {
        float tLapTime = m_lapTimeModel.GetLapTime();
        if (tLapTime <= m_ghostValues[m_ghostValues.Count - 1].GetTime())
        {
            // m_pace only moves forward, so each frame resumes the search from the last pair
            // found.
            while (tLapTime >= m_ghostValues[m_pace + 1].GetTime())
            {
                m_pace++;
            }

            float fract = (tLapTime - m_ghostValues[m_pace].GetTime()) / (m_ghostValues[m_pace + 1].GetTime() - m_ghostValues[m_pace].GetTime());

            Vector3 pos1 = new Vector3(m_ghostValues[m_pace].GetPositionX(), m_ghostValues[m_pace].GetPositionY(), m_ghostValues[m_pace].GetPositionZ());
            Vector3 pos2 = new Vector3(m_ghostValues[m_pace + 1].GetPositionX(), m_ghostValues[m_pace + 1].GetPositionY(), m_ghostValues[m_pace + 1].GetPositionZ());

            pos1 = Vector3.Lerp(pos1, pos2, fract);

            Quaternion rot0 = new Quaternion(m_ghostValues[m_pace].GetRotationX(), m_ghostValues[m_pace].GetRotationY(), m_ghostValues[m_pace].GetRotationZ(), m_ghostValues[m_pace].GetRotationW());
            Quaternion rot1 = new Quaternion(m_ghostValues[m_pace + 1].GetRotationX(), m_ghostValues[m_pace + 1].GetRotationY(), m_ghostValues[m_pace + 1].GetRotationZ(), m_ghostValues[m_pace + 1].GetRotationW());

            rot0 = Quaternion.Lerp(rot0, rot1, fract);

            // The transform is eased towards the interpolated pose rather than set to it, so the
            // ghost trails the recording slightly.
            ghostTransform.position = Vector3.Lerp(ghostTransform.position, pos1, Time.deltaTime * smooothingGhostPosition);
            ghostTransform.rotation = Quaternion.Lerp(ghostTransform.rotation, rot0, Time.deltaTime * smoothingGhostRotation);
        }
        else
        {
            // Once the lap time passes the last sample, the ghost returns to the first pose, is
            // hidden and stops until a restart.
            m_pace = 0;
            ghostTransform.position = new Vector3(m_ghostValues[m_pace].GetPositionX(), m_ghostValues[m_pace].GetPositionY(), m_ghostValues[m_pace].GetPositionZ());
            ghostTransform.rotation = new Quaternion(m_ghostValues[m_pace].GetRotationX(), m_ghostValues[m_pace].GetRotationY(), m_ghostValues[m_pace].GetRotationZ(), m_ghostValues[m_pace].GetRotationW());
            TurnOffGhostVisual();
            m_isGhostMoving = false;
        }
    }

    private void TurnOffGhostVisual()
    {
        // Children are only toggled when visibility actually changes.
        if (m_ghostRenderer.enabled)
        {
            m_ghostRenderer.enabled = false;
            foreach (Transform someChild in this.transform)
            {
                someChild.gameObject.SetActive(false);
            }
        }
    }

    private void TurnOnGhostVisual()
    {
        // Same guard as TurnOffGhostVisual, in the other direction.
        if (!m_ghostRenderer.enabled)
        {
            m_ghostRenderer.enabled = true;
            foreach (Transform someChild in this.transform)
            {
                someChild.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Re-reads the samples after the data model switches ghost type, then repeats the time spread
    /// on the new list. Before the first Initialise there is no data model, and the call does
    /// nothing.
    /// </summary>
    public void UpdateTheGhostFile()
    {
        if (m_ghostDataModel == null)
        {
            return;
        }
        m_ghostDataModel.UpdateHandleGhostType();
        m_ghostValues.Clear();
        m_ghostValues.AddRange(m_ghostDataModel.GetGhostlapList());
        CalculateDeltaTime();
    }

    void Update()
    {
        if (m_isGamePaused)
        {
            return;
        }       

        if (!m_isGameMode)
        {
            return;
        }       

        if (m_isGhostMoving)
        {
            MoveGhost();
        }

        // The data model is updated on every game-mode frame, even while the ghost is not moving.
        m_ghostDataModel.Update();
    }
}

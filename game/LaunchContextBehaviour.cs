/*
 * Sets up the game on an object that survives scene loads. It caps the frame rate at 30, keeps the
 * screen awake, creates the Context and hands itself to the shared CoroutineController. Every
 * frame it fires MessageSystem's tick, which drives subscribers such as the music system. The
 * Context is disposed when this object is destroyed.
 */
using UnityEngine;
using CaltaNex;
using BrakeToWinModel;
using BriteNex;

public class LaunchContextBehaviour : MonoBehaviour
{
    Context m_context;

    void Awake()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (m_context == null)m_context = new Context();
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        CoroutineController coroutine = ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
        coroutine.Initialise(this);
    }

    void Update()
    {
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messageSystem.DispatchUpdateTick();
    }

    void OnDrawGizmos()
    {

    }

    void OnDestroy()
    {
        m_context.Dispose();
    }
}

/*
 * Holds the audio sources and clip list that SoundManager uses and runs its music enumerators.
 * Start takes the five AudioSource components, passes itself to SoundManager.Initialise, then
 * starts one endless coroutine that advances whichever enumerator SoundManager last set. Awake
 * keeps the object across scene loads.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;

public class SoundManagerContainer : MonoBehaviour
{

    public enum SoundType { soundTracks, endOfRaceSound, menuSound, soundFX, carSounds };

    [Range(0.0f, 1.0f)]
    public float trackTransitionVolume;

    [HideInInspector]
    public AudioSource audioSource;
    [HideInInspector]
    public AudioSource audioSourceFX;
    [HideInInspector]
    public AudioSource audioSourceCar;
    [HideInInspector]
    public AudioSource audioSourceBoost;
    [HideInInspector]
    public AudioSource audioSourceSkid;


    public SoundDataModel[] soundsInGame;

    private IEnumerator m_currentCoroutine;

    private SoundManager m_soundManager;

    public float soundFadeInAndOutValue = 0.5f;

    [Range(0.0f, 1.0f)]
    public float lowVolume = 0.25f;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    // Use this for initialization
    void Start()
    {
        AudioSource [] audios = GetComponents<AudioSource>();

        // Needs at least five AudioSource components on this object, taken in component order:
        // music, engine, boost, skid, effects.
        audioSource = audios[0];
        audioSourceCar = audios[1];
        audioSourceBoost = audios[2];
        audioSourceSkid = audios[3];
        audioSourceFX = audios[4]; //this is dyanmic audio source each sound should play from same source

        m_soundManager = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
        m_soundManager.Initialise(this);
        StartCoroutine(RunCurrentCoroutine());
    }

    /// <summary>
    /// Steps the current enumerator by hand, so swapping it switches lists without restarting them.
    /// An ended or null enumerator just yields null each frame.
    /// </summary>
    private IEnumerator RunCurrentCoroutine()
    {
        while (true)
        {
            if (m_currentCoroutine != null && m_currentCoroutine.MoveNext())
            {
                yield return m_currentCoroutine.Current;
            }
            else
            {
                yield return null;
            }
        }
    }

    public void SetCurrentCoroutine(IEnumerator coroutine)
    {
        m_currentCoroutine = coroutine;
    }


    public IEnumerator GetCurrentCoroutine()
    {
        return m_currentCoroutine;
    }

    void OnDestroy()
    {
        
    }
}

/*
 * Plays a random background song, switches to random end-of-race music when the race ends and back
 * to a random song on restart. Volume changes go through iTween ValueTo tweens, which call
 * FadeVolume with each value. Subscriptions to the message model and to the pause and music events
 * are added in OnEnable and removed in OnDisable. Update starts a new random song from songs
 * whenever playback stops, including after an end-of-race clip ends.
 */
using UnityEngine;

public class SimpleMusicSystem : MonoBehaviour {
	
	public AudioClip[] songs;
	
	public AudioClip[] endOfRaceMusic;
	public AudioClip supremeVictory;
	
	public float fullVolume = .75f;
	private float quietVolume;
	
	

	
	void OnEnable(){
		BrakeToWinModel.MessageSystem model = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		model.OnGenericMessage += HandleMessagingOnGenericMessage;
		
		EventManagerJavaScript.onPause += OnGamePause; 
	
		EventManagerGameGUI.onStartMusic += OnStartMusic;
		EventManagerGameGUI.onEndMusic += OnEndMusic;
		
	}
	
	void OnDisable()
    {
		BrakeToWinModel.MessageSystem model = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		model.OnGenericMessage -= HandleMessagingOnGenericMessage;
		
		EventManagerJavaScript.onPause -= OnGamePause; 
	
		EventManagerGameGUI.onStartMusic -= OnStartMusic;
		EventManagerGameGUI.onEndMusic -= OnEndMusic;
		
    }
	
	
	// Use this for initialization
	void Start () {
		// With the default full volume of 0.75, the quiet volume is 0.1875.
		quietVolume = fullVolume * .25f;
		
		audio.Stop();
		
		// Integer Random.Range excludes its upper bound, so the index stays within songs.
		audio.clip = songs[ Random.Range(0, songs.Length) ];
		audio.Play();
		
	}
	
	
	void OnEndMusic()
	{
		// The onupdate key names FadeVolume, which iTween calls with each interpolated value.
		iTween.ValueTo(gameObject, iTween.Hash("from", quietVolume, "to", 0f, "time", .5f, "onupdate", "FadeVolume"));
		
	}
	
	void OnStartMusic()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", quietVolume, "to", fullVolume, "time", .5f, "onupdate", "FadeVolume"));
		
		audio.Play();
	}
	
		
	

	
	void OnGamePause(bool isPaused){
		
		
		if(isPaused){
		// The tiny duration makes the drop to quiet volume almost instant, while unpausing fades
		// back over 0.2 seconds.
		iTween.ValueTo(gameObject, iTween.Hash("from", fullVolume, "to", quietVolume, "time", .000002f, "onupdate", "FadeVolume"));
		} else {
		iTween.ValueTo(gameObject, iTween.Hash("from", quietVolume, "to", fullVolume, "time", .2f, "onupdate", "FadeVolume"));
		}
		
		
	}
	

	
	private void FadeVolume( float val ){
		
		audio.volume = val;
	}
	
	

	
	private  void HandleMessagingOnGenericMessage ( BrakeToWinModel.Message message ) {
		
		
		
		// Trigger when a race has been finished
		if (message.token == BrakeToWinModel.Common.RACE_ENDED) {
			audio.Stop();
			
			audio.clip = endOfRaceMusic[ Random.Range(0, endOfRaceMusic.Length) ];
			audio.Play();
			
		}
		
		if(message.token == BrakeToWinModel.Common.BEST_RACE_TIME_UPDATED){
			
		}
		
		
		// Resume playback
		if (message.token == BrakeToWinModel.Common.RESTART_RACE) {
			
			audio.Stop();
			audio.clip = songs[ Random.Range(0, songs.Length) ];
			audio.Play();
			
		}
	}
	
	
	private void ResetVolume(){
		
		TweenVolume.Begin(gameObject, 1.5f, .5f);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!audio.isPlaying){
			audio.clip = songs[ Random.Range(0, songs.Length) ];
			audio.Play();
		}
		
	}
	
	
}

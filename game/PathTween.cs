using UnityEngine;

public class PathTween :MonoBehaviour {


	// Use this for initialization
	void Start () {
	
		TriggerTween();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void TriggerTween(){
		// Snap to the path start first so the loop begins there.
		iTween.PutOnPath(gameObject, iTweenPath.GetPath("myPath"), 0.0f);
		
		// Linear ping-pong loop, four seconds per pass.
		iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath("myPath"), "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong,  "time", 4.0f ));
		
	}
}

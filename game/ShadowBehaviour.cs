/*
 * Keeps a projector shadow above its parent each frame and stretches its aspect ratio as the
 * parent tilts on X or Z. MapShadow has to run before ShadowOrientation because the height offset
 * uses the interpolating value it has just computed.
 */
using UnityEngine;

public class ShadowBehaviour : MonoBehaviour {
	
	private Transform posDefault;
	private float zAngle;
	private float xAngle;
	private Projector shadowProjector;
	private float rotationZValue;
	private float rotationXAngle;
	
	
	private float interpolatingValue;
	
	
	
	// Use this for initialization
	void Start () {
		posDefault = transform.parent.transform;
		
		shadowProjector = transform.GetComponent<Projector>();
	}
	
	// Update is called once per frame
	void Update () {
		MapShadow();
		
		ShadowOrientation();
	}
	
	
	void ShadowOrientation(){
		transform.position = posDefault.position;
		// Height drops from 10 units when level to 3 at full X tilt.
		transform.Translate(Vector3.up * ( 10 - interpolatingValue * 7 ), Space.World);
		
		transform.rotation = Quaternion.identity;
		
		transform.Rotate(Vector3.up, posDefault.rotation.eulerAngles.y);	
		transform.Rotate(Vector3.right, 90);		
		
		
	}
	
	void MapShadow(){
		zAngle = posDefault.rotation.eulerAngles.z;
		xAngle = posDefault.rotation.eulerAngles.x;
		
	
		
		
		// Squash X dimension
		if( (xAngle > 45 && xAngle < 135) || (xAngle > 225 && xAngle < 315) ){
			// Peaks at 1 at 90 or 270 degrees and falls to 0 at the band edges; for example, 60
			// gives |60/45 - 1| = 0.333, so the aspect ratio becomes 1.5.
			rotationXAngle = Mathf.Abs( (xAngle % 90) / 45 - 1);
			interpolatingValue = rotationXAngle;
			shadowProjector.aspectRatio = 1 + interpolatingValue *1.5f;
	
		} else {
			shadowProjector.aspectRatio = 1;
			interpolatingValue = 0;
		}
		
		// Squash Z dimension
		if( (zAngle > 45 && zAngle < 135) || (zAngle > 225 && zAngle < 315) ){
			rotationZValue = Mathf.Abs((zAngle % 90) / 45 - 1);
			// Subtracts from the X result, so Z tilt narrows the ratio by up to 0.5.
			shadowProjector.aspectRatio -= rotationZValue * 0.5f;
		}
	}
}

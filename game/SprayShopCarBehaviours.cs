/*
 * Turns the spray-shop car either by mouse drag or by a steady physics torque, and can swap all
 * its materials for a silhouette. Rotate begin and end messages switch Update between setting the
 * heading from horizontal mouse movement and applying torque to the rigidbody. Start levels the
 * car after 0.8 seconds and makes its rigidbody non-kinematic so the torque takes effect.
 */
using UnityEngine;
using BrakeToWinModel;

public class SprayShopCarBehaviours : MonoBehaviour {

	public static string ROTATE_CAR_BEGIN = "rotateCarBegin";
	
	public static string ROTATE_CAR_END = "rotateCarEnd";
	
	public Material silhouetteMaterial;
	bool playerControlledRotate = false;
	
	float origRot;
	float initialMousePos;
	
	Renderer[] renderers;
	Material[] materials;
	
	float newHeading;
	Vector3 newRot = Vector3.zero;
	
	
	// Use this for initialization
	void Start () {
		Invoke("SetRotation", .8f);
	}
	
	void SetRotation(){
		// Zeroes pitch and roll, keeping only the heading.
		gameObject.transform.eulerAngles = new Vector3(0, gameObject.transform.eulerAngles.y, 0);
		gameObject.rigidbody.isKinematic = false;
	}
	
	void OnEnable(){
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void HandleMessagingOnGenericMessage(Message message){
		if(message.token == ROTATE_CAR_BEGIN){
			playerControlledRotate = true;
			// Heading and mouse x are captured at drag start so Update measures rotation from
			// them.
			origRot = transform.eulerAngles.y;
			initialMousePos = Input.mousePosition.x;
		} 
		if(message.token == ROTATE_CAR_END){
			playerControlledRotate = false;
		}
	}
	
	public void CreateSilouette(){
		// Colour settings are turned off before the materials are replaced.
		transform.GetComponent<CarColourSettings>().enabled = false;
		renderers = transform.GetComponentsInChildren<Renderer>();
		for(int i=0;i<renderers.Length;i++){
			// Renderers with several material slots get an array with the silhouette material in
			// every slot; single-slot renderers get it directly.
			if(renderers[i].materials.Length > 1){
				materials = new Material[renderers[i].materials.Length];
				for(int j=0;j<materials.Length;j++){
					materials[j] =  silhouetteMaterial;
				}
				renderers[i].materials = materials;
			} else {
				renderers[i].material = silhouetteMaterial;
			}
		}
	}
		
	void Update () {
		if(playerControlledRotate){
			// Moving the mouse left raises the heading by 0.35 degrees per pixel, so a 100 pixel
			// drag to the left turns the car 35 degrees.
			newHeading = origRot + ((initialMousePos - Input.mousePosition.x) * .35f);
			newRot = new Vector3(transform.eulerAngles.x, newHeading, transform.eulerAngles.z);
			transform.eulerAngles = newRot;
		} else {
			// While not dragged, a small torque about the y axis is applied every frame.
			rigidbody.AddTorque(0, .6f, 0);
		}
	}
}

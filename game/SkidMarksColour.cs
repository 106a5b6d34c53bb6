/*
 * Sets the skid-mark material colour to the last entry of a fixed four-colour table, both at start
 * and whenever the message model reports a quit or reset of the race. The table and the cached
 * transform are built in OnEnable, which Unity runs before Start, so ResetSkidMarks can read them.
 */
using UnityEngine;

public class SkidMarksColour : MonoBehaviour {
	
	
	
	public static string SET_SKIDMARKS_COLOUR = "setSkidmarksColour";
	
	private Transform objTransform;
	
	private Color[] stageColours;
	
	void OnEnable(){
        objTransform = transform;
		stageColours = new Color[4];
			
        stageColours[0] = new Color(.35f, .392f, .823f);
        stageColours[1] = new Color(.78f, .035f, .035f );
        stageColours[2] = new Color(.823f, .823f, .35f );
        stageColours[3] = new Color(.23f, .23f, .23f, 1f );
				
		BrakeToWinModel.MessageSystem model = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
		model.OnGenericMessage += HandleMessagingOnGenericMessage;
    }
	
	void OnDisable()
    {
				
				BrakeToWinModel.MessageSystem model = BrakeToWinModel.ModelLocator.GetModelInstance<BrakeToWinModel.MessageSystem>() as BrakeToWinModel.MessageSystem;
				model.OnGenericMessage -= HandleMessagingOnGenericMessage;
		
    }
	
	// Use this for initialization
	void Start () {
         ResetSkidMarks();
	}
	
	private  void HandleMessagingOnGenericMessage ( BrakeToWinModel.Message message ) {
		
		if(message.token == GameGUIController.QUIT_RACE || message.token == GameGUIController.RESET_RACE){
			ResetSkidMarks();
			
		} 
	}
	
	void ResetSkidMarks(){
		
		// Only index 3, a dark grey, is applied; the other entries go unread in this class.
		objTransform.renderer.material.color = stageColours[3];
	}
	
	void SetSkidMarks(){
		ResetSkidMarks();
		
	}
	
	
}

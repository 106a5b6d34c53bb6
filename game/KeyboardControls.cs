/*
 * Turns keyboard presses into race-control messages each frame: either Ctrl key sends boost down
 * and up, and Space sends brake down and up. In the editor only, releasing X also sends LAP_END so
 * a lap can be ended by hand.
 */
using UnityEngine;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;

public class KeyboardControls : MonoBehaviour {
	
	
		public static float steerBias = 0.25f;

		void Update () {

		//Boost
		if(Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl) )
			Message(RaceControls.BOOST_DOWN,this,this);
		if(Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl) )
			Message(RaceControls.BOOST_UP,this,this);
		
		//Brake
		if(Input.GetKeyDown(KeyCode.Space))
			Message(RaceControls.BRAKE_DOWN,this,this);
		if(Input.GetKeyUp(KeyCode.Space))
			Message(RaceControls.BRAKE_UP,this,this);

		// In builds the method returns here, so the X shortcut below is never checked.
		if(!Application.isEditor)
			return;
		//Editor only (end lap)
		if(Input.GetKeyUp(KeyCode.X))
			Message(Common.LAP_END,this,this);

		}

	void Message(string token, object sender, object message)
	{
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.DispatchMessage(token,sender,message);
	}

}

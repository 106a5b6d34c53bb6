/*
 * Shows a five-slide tutorial panel when the menu state changes to tutorial or a profile is
 * created, lets Next and Previous step through paired images and instruction texts, and on close
 * hides the panel and broadcasts the main menu state. Message handling is added in Awake and
 * removed in OnDestroy, so it keeps working while the panel, which is this object, is inactive.
 */
using UnityEngine;
using BrakeToWinModel;

public class TutorialController : MonoBehaviour
{


	private GameObject panel;
	private Transform panelTransform;
	private GameSystem game;
	private MessageSystem messaging;
	private GameObject previousButton;
	private GameObject nextButton;
	private GameObject slide;
	private GameObject text;
	private int instructionIndex;
	private string[] instructions = new string[5];

	private GameObject bgquad;

	
	void Awake()
	{
		panelTransform = transform;
		panel = panelTransform.gameObject;		
		messaging = ModelLocator.GetModelInstance<MessageSystem> () as MessageSystem;
		messaging.OnGenericMessage += HandleMessagingOnGenericMessage;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

		instructions[0] = "The car steers itself!";
		instructions[1] = "Brake into the corners";
		instructions[2] = "Skidding fills up the boost meter";
		instructions[3] = "Boost for extreme speed!!";
		instructions[4] = "Hit reset if you get stuck";

		// These children and Quad must exist, or Find returns null and reading gameObject throws.
		previousButton = panelTransform.Find("Previous").gameObject;
		nextButton = panelTransform.Find("Next").gameObject;
		slide = panelTransform.Find("Slide").gameObject;
		text = panelTransform.Find("Instruction").gameObject;
		bgquad = transform.Find("Quad").gameObject;
		bgquad.SetActive(false);

	}

	void OnDestroy(){
		messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	
	private void HandleMessagingOnGenericMessage(Message message)
	{
		// Messages with a null payload are ignored, whatever their token.
		if (message.message == null) return;

		if (message.token == Common.MENU_STATE_CHANGE) {
			switch (game.CurrentMenuState) {
			    case GameSystem.GameMenuState.tutorial:
				    Show();
				    break;
			}
		}

		if (message.token == Common.CREATE_PROFILE){
			Show();
		}
		
	}
	
	//---------------------------------------

	void Show()
	{
		Debug.Log("Showing Tutorial!");


		instructionIndex = 0;
		UpdateSlide();
		panel.SetActive(true);
    	bgquad.SetActive(true);

		panel.GetComponent<UIPanel>().alpha = 1.0f;
	}
	//---------------------------------------
	void Hide()
	{
		Debug.Log("Showing Tutorial!");
		instructionIndex = 0;
		panel.GetComponent<UIPanel>().alpha = 0.0f;
     	panel.SetActive(false);
     	bgquad.SetActive(false);
	}



	//---------------------------------------

	private void Message(string token, object sender, object message)
	{
		messaging.DispatchMessage(token, sender, message);
	}


    //--------------------------------------


	public void CloseTutorial()
	{
		Hide();
		
		//Change menu state
        game.CurrentMenuState = GameSystem.GameMenuState.mainMenu;
        // The state is set before the broadcast, so listeners reading CurrentMenuState, this
        // controller included, see mainMenu; this one then does nothing.
        Message(Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.mainMenu);

	}

	public void NextSlide()
	{
		instructionIndex++;
		UpdateSlide();

	}
	
	//---------------------------------------
	public void PreviousSlide()
	{
		instructionIndex--;
		UpdateSlide();

	}


	private void UpdateSlide(){

		// Clamps the index to 0..4 and shows only the buttons that can move. Example: NextSlide at
		// 4 gives 5, clamped back to 4 with Next hidden; PreviousSlide at 1 gives 0, hiding
		// Previous.
		if(instructionIndex >=(instructions.Length - 1)){
			instructionIndex = (instructions.Length - 1);
			previousButton.SetActive(true);
			nextButton.SetActive(false);
		}
		else if(instructionIndex <= 0){
			instructionIndex = 0;
			nextButton.SetActive(true);
			previousButton.SetActive(false);
		}
		else{
			nextButton.SetActive(true);
			previousButton.SetActive(true);
		}

		// Slide images load from Resources as Tutorial/slide-1 to slide-5, one above the index.
		slide.GetComponent<UITexture>().mainTexture = Resources.Load("Tutorial/slide-" + (instructionIndex + 1 ), typeof(Texture2D)) as Texture2D;
		text.GetComponent<UILabel>().text = instructions[instructionIndex];


	}
	
	//---------------------------------------
	
}

/*
 * Shows and hides the colour-selection tab and fills its grid with one item per existing colour.
 * The items are built on the first Show and reused after that. On each Show the current car's
 * colour is found, marked as owned, and used to shift the grid so that item comes into view. A
 * SHOW_UPGRADES_TAB message hides this tab, so the two tabs swap.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;
using System.Collections.Generic;

public class ColourGUI : MonoBehaviour 
{
	public UIGrid		coloursGrid;
	public GameObject	colourPrefab;
	public UIButton		coloursButton;
	
	GameSystem 			game;
	
	UIPanel				panel;	
	SpringPanel			springPanel;
	UICenterOnChild		centerOnChild;
	
	#region Messages
	public static string	SHOW_COLOURS_TAB		= "showColoursTab";
	public static string	HIDE_COLOURS_TAB		= "hideColoursTab";
	
	void OnEnable()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		game = ModelLocator.GetModelInstance< GameSystem >() as GameSystem;
		
		// These references are taken on each enable and are used by Show and the spring logic
		// below.
		panel 				= gameObject.GetComponent<UIPanel>();
		springPanel 		= GetComponent<SpringPanel>();
		centerOnChild		= coloursGrid.GetComponent<UICenterOnChild>();	
	}
	
	void OnDisable()
	{	
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	private void HandleMessagingOnGenericMessage(Message message)
	{	
		// Any message with a null payload is dropped, including SHOW_COLOURS_TAB, so senders must
		// attach a non-null object.
		if(message.message == null)
		{
			return;
		}
		
		//jic it hasn't been retrieved yet on first loading
		if(game == null)
		{
			game = ModelLocator.GetModelInstance< GameSystem >() as GameSystem;
		}
			
		if(message.token == SHOW_COLOURS_TAB)
		{
			Show();
		}
		if(message.token == UpgradeGUI.SHOW_UPGRADES_TAB)
		{
			Hide();
		}
		
	}
	#endregion
	
	void Show()
	{
		panel.alpha = 1.0f;
		coloursButton.GetComponent<UISprite>().spriteName = "buy-colors-button-active";
		coloursButton.normalSprite = "buy-colors-button-active";
		coloursButton.hoverSprite = "buy-colors-button-active";
		coloursButton.pressedSprite = "buy-colors-button-active";
		
		
		int selected = 0;
		// The grid is filled only while it has no children. Later calls take the else branch and
		// just find the selected item again.
		if(coloursGrid.transform.childCount <= 0)
		{
			//add children to grid
			List<ColourDataModel> l = game.GetAllExistingColoursAsAList();
			for(int i=0; i<l.Count; ++i)
			{
				//get colour type
				Common.ColourType coltype = (Common.ColourType)System.Enum.GetValues( typeof( Common.ColourType ) ).GetValue( i );
				
				GameObject go = Instantiate( colourPrefab ) as GameObject;
				go.transform.GetComponent<ColourSelectItem>().colourType = coltype;
				go.transform.parent = coloursGrid.transform;
				// Each item is placed 90 units further down. For example, item 3 sits 270 below
				// the grid's own y position until Reposition lays the items out again.
				go.transform.localPosition = new Vector3( coloursGrid.transform.localPosition.x, 
					coloursGrid.transform.localPosition.y - (90 * i),
					coloursGrid.transform.localPosition.z );
				go.transform.localScale = new Vector3(1,1,1);
				go.transform.GetComponent<ColourSelectItem>().guid = l[ i ].modelID.ToString();
				
				if(l[i].modelID == CarFactory.GetCarDataModel(game.GetCurrentCar()).currentColour)
				{
					go.transform.GetComponent<ColourSelectItem>().selected.GetComponent<AnimatedAlpha>().alpha = 1.0f;
					// The car's current colour is always marked as owned, so the colour it already
					// wears is never offered for sale.
					game.SetColourToOwned(l[i].modelID);
					selected = i;
				}
			}
			
			// The grid is moved 230 to the right of this panel and raised 100 per index of the
			// selected item. For example, if the selected item is at index 2, the grid moves 200
			// up.
			coloursGrid.transform.localPosition = new Vector3( this.transform.localPosition.x + 230, this.transform.localPosition.y + (selected * 100), 0);
			coloursGrid.Reposition();
		}
		else
		{
			for(int i=0; i<coloursGrid.transform.childCount;++i)
			{
				// The GUID string stored on each item when it was created is parsed back, so every
				// child must have a ColourSelectItem with a valid guid.
				System.Guid childId = new System.Guid(coloursGrid.transform.GetChild(i).GetComponent<ColourSelectItem>().guid);
				System.Guid selectedId = CarFactory.GetCarDataModel(game.GetCurrentCar()).currentColour;
				
				if(childId == selectedId)
				{
					selected = i;
					game.SetColourToOwned(childId);
				}
			}
			
			coloursGrid.transform.localPosition = new Vector3( this.transform.localPosition.x + 230, this.transform.localPosition.y + (selected * 100), 0);
			
			
			coloursGrid.Reposition();
		}
	}
	
	IEnumerator Reposition()
	{
		springPanel.enabled 			= true;
		springPanel.strength			= 500;
		springPanel.target				= new Vector3(0.0f, 0.0f, 0.0f);
		
		yield return new WaitForEndOfFrame();
		
		coloursGrid.Reposition();
		
		if(springPanel != null)
		{
			springPanel.enabled 			= true;
			springPanel.target				= new Vector3(0.0f, 0.0f, 0.0f);
		}		
		
	}
	
	void OnFinishedSpringPanel()
	{
		if( centerOnChild.centeredObject != null )
		{	
		}
	}
	
	void Hide()
	{
		// Hiding only zeroes the alpha and swaps the button to its inactive sprite. The grid items
		// are kept for the next Show.
		panel.alpha = 0.0f;
		coloursButton.GetComponent<UISprite>().spriteName = "buy-colors-button-inactive";
		coloursButton.normalSprite = "buy-colors-button-inactive";
		coloursButton.hoverSprite = "buy-colors-button-inactive";
		coloursButton.pressedSprite = "buy-colors-button-inactive";
	}
	
	#region Messaging
	/// <summary>
	/// dispatch a message
	/// </summary>
	/// <param name="token">token name of message</param>
	/// <param name="sender">the message sender</param>
	/// <param name="message">the content of the message</param>
	private void Message(string token, object sender, object message)
    {
       MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
       ms.DispatchMessage(token, sender, message);
    }
	#endregion
}

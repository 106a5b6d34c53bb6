/*
 * Manages pips laid out by the UIGrid on this same object. AddPip creates a pip and asks the grid
 * to reposition, EmptyPips destroys all pips, and the SetChecked and StartsChecked methods turn on
 * a pip's toggle. While the component is enabled, SHOW_PIPGRID and HIDE_PIPGRID set every pip's
 * panel alpha to 1 or 0.
 */
using UnityEngine;
using BrakeToWinModel;

public class PipGrid : MonoBehaviour {

	public static string SHOW_PIPGRID = "showPipGrid";
	public static string HIDE_PIPGRID = "hidePipGrid";
	
	public GameObject pipPrefab;
	
	private UIGrid grid;
	
	private void OnEnable()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
			
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
		
	// Use this for initialization
	void Start () {
		grid = transform.GetComponent<UIGrid>();		
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == SHOW_PIPGRID)
		{
			ShowPipGrid();
		}
		
		if(message.token == HIDE_PIPGRID)
		{
			HidePipGrid();
		}
	}
	
	private void ShowPipGrid()
	{
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			// The grid sits on this transform, so its child count matches the children read here;
			// each pip needs a UIPanel.
			base.transform.GetChild(i).transform.GetComponent<UIPanel>().alpha = 1;
		}
	}
	
	private void HidePipGrid()
	{
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			base.transform.GetChild(i).transform.GetComponent<UIPanel>().alpha = 0;
		}
	}
	
	public void AddPip(string name)
    {
        GameObject point = NGUITools.AddChild(gameObject, pipPrefab);
        point.name = name;
        // Flags the grid to lay out its children again, which places the new pip.
        grid.repositionNow = true;
		
		if(name == "0") {
			point.GetComponent<UIToggle>().value = true;
		}
    }
	
	public void EmptyPips()
	{
		foreach (Transform child in transform) {
 			// Destroy takes effect at the end of the frame, so childCount still includes these
 			// pips until then.
 			Destroy(child.gameObject);
		}
	}
	
	public void SetChecked()
	{
		if(base.transform.childCount > 0)
		{
			base.transform.GetChild(0).transform.GetComponent<UIToggle>().value = true;
		}
	}
	
	public void SetChecked(int index)
	{
		// The guard only checks that some pip exists; index must also be below childCount.
		if(base.transform.childCount > 0)
		{
			base.transform.GetChild(index).transform.GetComponent<UIToggle>().value = true;
		}
	}
	
	public void StartsChecked()
	{
		if(base.transform.childCount > 0)
		{
			base.transform.GetChild(0).transform.GetComponent<UIToggle>().startsActive = true;
		}
	}
	
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}

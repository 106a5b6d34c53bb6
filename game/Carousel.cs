/*
 * Lays out one sprite per name as a horizontal carousel around the index current. The selected
 * item sits at the origin at full size and draws on top, and the other items step out to the left
 * and right, shrinking and drawing lower the further out they are. PopulateList creates the items
 * only while this object has no children, then clamps current and positions every item, so later
 * calls only rearrange the existing items.
 */
using UnityEngine;
using System.Collections.Generic;

public class Carousel : MonoBehaviour {
	
	public GameObject prefab;
	/// <summary>
	/// Holds the created items in name order; the layout indexes this list, not the transform's
	/// children.
	/// </summary>
	private List<GameObject> items = new List<GameObject>();
	public string[] names;
	public int current;
	public int gameMode;
	
	public Vector2 size;
	
	UIAtlas atlas;
	
	public float spacing = 1.5f;
	public float xAmount = 30;
	public float scaleIncrement = 0.06f;
	
	public void PopulateList(string[] list)
	{
		names = list;
		int i = 0;
		
		if(this.transform.childCount < 1)
		{
			for(i = 0; i < names.Length; i++)
			{
				GameObject g = (GameObject) Instantiate(prefab);
				g.transform.parent = this.transform;
				g.name = g.name + " " + i.ToString();
				g.transform.GetComponent<UISprite>().spriteName = names[i];
				g.transform.GetComponent<UISprite>().height = (int)size.x;
				g.transform.GetComponent<UISprite>().width = (int)size.y;
				g.transform.localScale = new Vector3(1, 1, 1);
				
				g.transform.GetComponent<UISprite>().MakePixelPerfect();			
				items.Add(g);
			}
		}
		
		// Keeps current within 0..Count-1; with no items it first becomes -1, then 0.
		if(current >= items.Count - 1){
			current = items.Count - 1;
		}
		
		if(current < 0){
			current = 0;
		}
		
		int previous = current;	
		int next = -1;
		
		float leftPosition = -xAmount;
		float rightPosition = -leftPosition;
		
		// Example with five items, current 2, xAmount 30, spacing 1.5 and scaleIncrement 0.06:
		// item 0 gets scale 0.88 at x -60, item 1 gets 0.94 at -31.5, item 3 gets 0.94 at 30 and
		// item 4 gets 0.88 at 63, with depths 1, 2, 101, 2, 1.
		for(i = 0; i < items.Count; i++)
		{
			float scale = 0;
			
			if(i < current)
			{
				previous--;
				
				items[i].transform.GetComponent<UISprite>().depth = i + 1;
				
				scale = 1 - ((previous + 1) * scaleIncrement);
				items[i].transform.localScale = new Vector3(scale, scale, 1);
				items[i].transform.localPosition = new Vector3((previous + 1) * leftPosition, 0, 0);
				leftPosition -= spacing;
			}
			if(i == current)
			{
				items[i].transform.GetComponent<UISprite>().depth = 101;
				items[i].transform.localScale = new Vector3(1, 1, 1);
				items[i].transform.localPosition = new Vector3(0, 0, 0);
			}
			if(i > current)
			{
				// Counts out from the centre like the left side: the nearest item is one step out and
				// drawn above the ones further out.
				next++;
				items[i].transform.GetComponent<UISprite>().depth = items.Count - i;
				
				scale = 1 - ((next + 1) * scaleIncrement);
				items[i].transform.localScale = new Vector3(scale, scale, 1);
				items[i].transform.localPosition = new Vector3((next + 1) * rightPosition, 0, 0);
				rightPosition += spacing;
			}
		}  
	}

}

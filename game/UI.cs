/*
 * Empty MonoBehaviour: its constructor and Unity callbacks all do nothing.
 */
using UnityEngine;

public class UI : MonoBehaviour {
	

	public UI()
    {
    
    }

    void Start()
    {

    }
       
    void Update()
    {
        
    }

    void OnGUI()
    {
        
    }
}

/*
 * Authenticates the local user through Unity's Social API on start and draws the authentication
 * flag and user name as on-screen labels.
 */
using UnityEngine;

public class SocialAPI : MonoBehaviour {
	private bool autenticated;
    private string userName=string.Empty;
	
	// Use this for initialization
	void Start () {
		Social.localUser.Authenticate(ProcessAuthentication);
		
	}
	
	void ProcessAuthentication (bool success) {
        if (success) {
            autenticated = true;
            userName = Social.localUser.userName;
        }else {
            Debug.Log("Failed to authenticate");
            // On failure the name shows "none" while the flag stays false.
            userName = "none";
        }
    }
	
	void OnGUI(){
		GUI.Label( new Rect(50, 300, 400, 30), "Authenticated: ");
		GUI.Label( new Rect(150, 300, 400, 30), autenticated.ToString() );
		
		GUI.Label( new Rect(50, 330, 400, 30), "User Name: ");
		GUI.Label( new Rect(150, 330, 400, 30), userName );
		
	}
	
}

/*
 * Holds inspector references to each of the game's UI panels; no code in this class acts on them.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour {
	public GameObject curatainPanel;
	public GameObject modalPanel;
	public GameObject topBarPanel;
	public GameObject iapPanel;
	public GameObject loadingPanel;
	public GameObject modePanel;
	public GameObject upgradePanel;
	public GameObject preRacePanel;
	public GameObject countdownPanel;
	public GameObject racingPanel;
	public GameObject optionsPanel;
	public GameObject postRacePanel;
	public GameObject storyPanel;
	public GameObject settingsPanel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

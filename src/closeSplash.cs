/*
 * Controls the splash screen. The static firstTime flag is set when the splash closes, so later
 * loads of this scene skip the splash and show the main menu at once. Closing the splash shows the
 * consent object, and it shows the menu only if showConsent is nonzero.
 */
using UnityEngine;

public class closeSplash : MonoBehaviour {

	public MainMenuController mc;
	public GameObject concentScript;
	public GameObject mainMenuPanel;
	static bool firstTime=false;
	// Use this for initialization
	void Start () {
		if(firstTime)
		{
			mc.gameObject.SetActive(true);
			mainMenuPanel.SetActive(true);
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void closeSplashScreen()
	{
		gameObject.SetActive(false);
		firstTime=true;
		concentScript.SetActive(true);
		if(PlayerPrefs.GetInt("showConsent",0)!=0)
		{
			mc.gameObject.SetActive(true);
			mainMenuPanel.SetActive(true);
		}
		else
		{
			mc.gameObject.SetActive(false);
			mainMenuPanel.SetActive(false);
		}
	}
}

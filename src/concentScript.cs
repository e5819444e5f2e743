using UnityEngine;

/// <summary>
/// The consent object that closeSplash shows: a new player answers it before the menu opens. Once
/// answered ("showConsent" = 1), it hides itself as soon as it starts.
/// </summary>
public class concentScript : MonoBehaviour {

	public MainMenuController mc;
	public GameObject mainMenuPanel;

	void Start () {
		if(PlayerPrefs.GetInt("showConsent",0)!=0)
		{
			gameObject.SetActive(false);
		}
	}

	public void AcceptConsent()
	{
		PlayerPrefs.SetInt("showConsent",1);
		mc.gameObject.SetActive(true);
		mainMenuPanel.SetActive(true);
		gameObject.SetActive(false);
	}
}

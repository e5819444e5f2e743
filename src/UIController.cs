/*
 * Drives the in-level UI. On Start it shows the tutorial once, applies the saved control scheme
 * and hides the ad banner, and hides it again a second later. LevelComplete and LevelFail are
 * coroutines that wait two seconds, then show their panel, hide the controls and may show an
 * interstitial. The shared ifDone flag lets only the first of them act until Revive clears it.
 * MainMenu and Next both load the MainMenu scene asynchronously behind a loading bar and differ
 * only in the static flag they set on MainMenuController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour {

	public GameObject levelComplete;			// Storing the Level Complete Panel
	public GameObject levelFail;				// Storing the Level Fail Panel
	public GameObject controlsPanel;			//Storing The panel that has the complete controls
	public GameObject pausePanel;				//Storing the Panel That is shown when player pauses the level
	public GameObject loading;
	public RCC_MobileButtons RccMobile; 		// The car controller's mobile buttons, which set the control scheme
	public Toggle bgSound, sfxSound;			//Play with the toggles
	public GameObject ReviveButton;

	/// <summary>
	/// Set by whichever end-of-level coroutine acts first, so the other one and any repeat do
	/// nothing.
	/// </summary>
	bool ifDone = false;
	AsyncOperation sceneAo;

	public GameObject TutorialPanel;

	public Image loadingProgbar;

	/// <summary>
	/// While allowSceneActivation is false, Unity's async load progress stops at 0.9, so this value
	/// marks the scene as ready to activate.
	/// </summary>
	private	const	float	LOAD_READY_PERCENTAGE	= 0.9f;	

	void Start()
	{
		// Static flag shared with obstacles. It is reset so the new level can fail again.
		obstacles.oneTime = false;
		// The key is set to 1 right after the check, so the tutorial appears only while the key is
		// absent or not 1.
		if(PlayerPrefs.GetInt("Tutorial",0)!=1)
		{
			StartCoroutine("waitForTutorial");
			PlayerPrefs.SetInt("Tutorial",1);
		}
		// Hides the banner a second time after one second, so a banner shown after Start is hidden
		// too.
		StartCoroutine("waitForKillBanner");




		SelectCarControls (PlayerPrefs.GetInt("CarControls",0));
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
		}
	}

	IEnumerator waitForKillBanner()
	{
		yield return new WaitForSeconds(1f);
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
		}
	}

	IEnumerator waitForTutorial()
	{
		TutorialPanel.SetActive(true);
		yield return new WaitForSeconds(3f);
		TutorialPanel.SetActive(false);
	}
	public IEnumerator LevelComplete(){

		yield return new WaitForSeconds(2f);
		if(!ifDone)
		{
			levelComplete.SetActive(true);
			controlsPanel.SetActive(false);
			// Car progress starts at 1 and rises only while it does not exceed the level's place in
			// its mode (levelNo less ten per mode before it). Stored 3 on level 3 or 13 gives 4;
			// replaying level 2 leaves 4.
			if(PlayerPrefs.GetInt("Car"+FindObjectOfType<GameManager>().activeCar,1)<=FindObjectOfType<GameManager>().levelNo-10*FindObjectOfType<GameManager>().activeCar)
			{
				PlayerPrefs.SetInt("Car"+FindObjectOfType<GameManager>().activeCar,PlayerPrefs.GetInt("Car"+FindObjectOfType<GameManager>().activeCar,1)+1);
			}
			// Interstitials are skipped once ShowAds is 1.
			if(ConsoliAds.Instance!=null  && PlayerPrefs.GetInt("ShowAds",0)!=1)
			{
				ConsoliAds.Instance.ShowInterstitial(4);
			}
			ifDone=true;
		}
	}  

	public IEnumerator LevelFail(){
		yield return new WaitForSeconds(2f);
		if(!ifDone)
		{
			levelFail.SetActive(true);
			controlsPanel.SetActive(false);
			if(ConsoliAds.Instance!=null && PlayerPrefs.GetInt("ShowAds",0)!=1)
			{
				ConsoliAds.Instance.ShowInterstitial(5);
			}

			// The revive button appears only when the scene has a reviveManager.
			if(FindObjectOfType<reviveManager>()!=null)
			{
				ReviveButton.SetActive(true);
			}
			ifDone=true;
		}
	}

	public void Restart()
	{
		// The scene reload takes effect at the end of the frame, so the sound and banner calls
		// below still run.
		Application.LoadLevel(Application.loadedLevel);
		FindObjectOfType<SoundManager>().PlayClickSound();
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
			StartCoroutine("waitForKillBanner");
		}
	}
	public void MainMenu()
	{
		StartCoroutine(WaitForLoading("MainMenu"));
		loading.SetActive(true);
		FindObjectOfType<SoundManager>().PlayClickSound();
		MainMenuController.isMainMenu=true;
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
		}
	}
	/// <summary>
	/// Loads the same MainMenu scene as MainMenu(). The false flag is the only difference.
	/// </summary>
	public void Next(){
		StartCoroutine(WaitForLoading("MainMenu"));
		loading.SetActive(true);
		FindObjectOfType<SoundManager>().PlayClickSound();
		MainMenuController.isMainMenu=false;
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
		}
	}


	IEnumerator WaitForLoading(string sceneLoad)
	{
		// This is a realtime wait, so it still finishes when called from the pause panel with
		// timeScale 0.
		yield return new WaitForSecondsRealtime (2f);

		sceneAo = SceneManager.LoadSceneAsync(sceneLoad);
		sceneAo.allowSceneActivation = false;

		while(! sceneAo.isDone)
		{
			loadingProgbar.fillAmount = sceneAo.progress;
			// Once progress reaches 0.9, the bar is filled and activation is allowed. The loop
			// then ends when isDone turns true.
			if(sceneAo.progress >= LOAD_READY_PERCENTAGE)
			{
				loadingProgbar.fillAmount = 1f;
				sceneAo.allowSceneActivation = true;
			}
			Debug.Log(sceneAo.progress);
			yield return null;
		}
	}

	public void PauseButton(){
		pausePanel.SetActive(true);
		controlsPanel.SetActive(false);
		// Freezes scaled time. Resume sets it back to 1.
		Time.timeScale = 0;
		FindObjectOfType<SoundManager>().PlayClickSound();
		if(ConsoliAds.Instance!=null && PlayerPrefs.GetInt("ShowAds",0)!=1)
		{
			ConsoliAds.Instance.ShowInterstitial(3);
		}
	}
	public void bGToggle(){
		FindObjectOfType<SoundManager>().PlayClickSound();
		if(bgSound.isOn){
			FindObjectOfType<SoundManager>().CheckSoundsbfx(0);
		}
		else{
			FindObjectOfType<SoundManager>().CheckSoundsbfx(1);
		}
	}
	public void sfxToggle(){
		FindObjectOfType<SoundManager>().PlayClickSound();
		if(sfxSound.isOn){
			FindObjectOfType<SoundManager>().CheckSoundsbfx(0);
		}
		else{
			FindObjectOfType<SoundManager>().CheckSoundsbfx(1);
		}
	}
	public void SelectCarControls(int controlNo)
	{
		// Start also calls this with the saved CarControls value (default 0), so a click sound
		// plays on level start.
		RccMobile.SetMobileController (controlNo);
		FindObjectOfType<SoundManager>().PlayClickSound();
	}

	public void Resume(){
		pausePanel.SetActive(false);
		controlsPanel.SetActive(true);
		Time.timeScale = 1;
		FindObjectOfType<SoundManager>().PlayClickSound();
		if(ConsoliAds.Instance!=null)
		{
			ConsoliAds.Instance.HideBanner();
			StartCoroutine("waitForKillBanner");
		}
	}

	public void Revive()
	{
		// Cleared so the finish line and obstacles can end the level again after reviving.
		obstacles.oneTime = false;
		// Lets a later LevelComplete or LevelFail act again.
		ifDone = false;
		FindObjectOfType<GameManager>().isFinished = false;
		FindObjectOfType<reviveManager>().Revive();
	}
}

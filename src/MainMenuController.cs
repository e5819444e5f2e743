/*
 * Runs a car game's menu scene. The scene has panels for the main menu, car select, level select
 * and settings, and PlayerPrefs keeps progress between runs: coins, unlocked levels, bought cars
 * and chosen controls. Start reads that saved state, then either shows the main menu or, when
 * isMainMenu is false, goes straight to car select. Panel handlers call glideTo, which turns off
 * the camera Animator and sets up a timed Lerp that Update advances each frame; backFromCarSelect
 * gives the camera back to its animation. Picking an unlocked level saves LevelNo and loads the
 * parking scene asynchronously behind a progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
  /// <summary>
  /// Static, so it keeps its value across scene loads in one session; when false, Start skips the
  /// main menu and opens car selection.
  /// </summary>
  public static bool isMainMenu = true;
  public GameObject mainMenu;
  public GameObject levelSelect;
  public GameObject CarSelect;
  public GameObject Settings;
  public GameObject loading;
  public GameObject ShopCoinsPanel;
  public string moreLink;
  public string rateLink;
  public string privacyLink;
  public GameObject unlockEverythingPopUp;
  public GameObject unlockEverythingOffer;
  public int currentCar;
  public GameObject carPoint;
  public Text[] coinText;
  public Toggle bfxToggle;
  public Toggle SfxToggle;
  public GameObject cameraMain;
  public Transform startMarker;
  public Transform endMarker;
  public Transform endMarker2;
  public float speed = 1.0f;
  private Transform endTarget;
  private float startTime;
  /// <summary>
  /// Static count of Start calls, beginning at 1 and raised at the end of Start. Its parity and
  /// multiples of 4 pace the popups: the first Start sees 1 and shows none, the second sees 2 and
  /// may show unlock offers, the fourth sees 4 and also shows the rate panel.
  /// </summary>
  private static int totalNoOfPopUps = 1;

  private float journeyLength;
  public bool isLerping;
  public GameObject carPivot;

  public GameObject[] cars;
  public Button buyButtonCar;
  public int[] carPrices;
  public Image prices;
  public Sprite[] pricesSprite;
  public GameObject noCoinsPopUp;
  public GameObject[] levels;
  public int unlockLevels;
  public GameObject[] Modes;
  private int levelNo;
  public static bool showPopUpUnlockEverything = false;

  public GameObject ratePanel;
  public Button[] carControlsButton;
  private AsyncOperation sceneAo;
  public Image loadingProgbar;
  /// <summary>
  /// An async load with allowSceneActivation false holds its progress at 0.9, so reaching this
  /// value means the scene is ready to activate.
  /// </summary>
  private const float LOAD_READY_PERCENTAGE = 0.9f;
  void Start()
  {
    // Resets the time scale in case the previous scene left it paused.
    Time.timeScale = 1;

    currentCar = PlayerPrefs.GetInt("CarNo", 0);
    unlockLevels = PlayerPrefs.GetInt("UnlockLevels", 1);
    // CheckControls uses the saved CarControls value as an index into carControlsButton.
    checkMode();
    UpdateCoins();
    CheckControls();
    if (ConsoliAds.Instance != null)
    {
      ConsoliAds.Instance.HideBanner();
    }

    if (!isMainMenu)
    {
      PlayButton();
      // The offer shows only on even counts, and only when returning from gameplay.
      if (totalNoOfPopUps % 2 == 0)
      {
        unlockEverythingOffer.SetActive(true);
      }
    }
    else
    {
      mainMenu.SetActive(true);
    }
    if (totalNoOfPopUps % 4 == 0)
    {
      ratePanel.SetActive(true);
    }

    // Needs both the static flag and an even count.
    if (showPopUpUnlockEverything)
    {
      if (totalNoOfPopUps % 2 == 0)
      {
        unlockEverythingPopUp.SetActive(true);
      }

    }

    totalNoOfPopUps++;
  }
  /// <summary>
  /// Turns on Modes buttons up to the band holding unlockLevels: 1–10 enables mode 0, 11–20 modes
  /// 0–1, 21–30 modes 0–2, 31–40 modes 0–3. Above 40 nothing is enabled here, and it never sets
  /// interactable to false.
  /// </summary>
  void checkMode()
  {
    if (unlockLevels <= 10)
    {
      Modes[0].GetComponent<Button>().interactable = true;
    }
    else if (unlockLevels > 9 && unlockLevels <= 20)
    {
      Modes[1].GetComponent<Button>().interactable = true;
      Modes[0].GetComponent<Button>().interactable = true;
    }
    else if (unlockLevels > 19 && unlockLevels <= 30)
    {
      Modes[2].GetComponent<Button>().interactable = true;
      Modes[1].GetComponent<Button>().interactable = true;
      Modes[0].GetComponent<Button>().interactable = true;

    }
    else if (unlockLevels > 30 && unlockLevels <= 40)
    {
      Modes[3].GetComponent<Button>().interactable = true;
      Modes[2].GetComponent<Button>().interactable = true;
      Modes[1].GetComponent<Button>().interactable = true;
      Modes[0].GetComponent<Button>().interactable = true;

    }
  }
  // Update is called once per frame
  void Update()
  {
    // The glide ends when Lerp, clamped at 1, puts the camera exactly on endTarget. Arrival comes
    // once elapsed time times speed reaches journeyLength: 10 units at speed 1 takes 10 seconds.
    if (isLerping)
    {
      float distCovered = (Time.time - startTime) * speed;

      // Fraction of journey completed equals current distance divided by total distance.
      float fracJourney = distCovered / journeyLength;

      // Set our position as a fraction of the distance between the markers.
      cameraMain.transform.position = Vector3.Lerp(startMarker.position, endTarget.position, fracJourney);
      // Toward endMarker the camera keeps facing the car pivot; toward endMarker2 it turns toward
      // that marker's local rotation.
      if (endTarget.transform.position == endMarker.transform.position)
      {
        cameraMain.transform.LookAt(carPivot.transform.position);
      }
      else
      {
        cameraMain.transform.rotation = Quaternion.Lerp(cameraMain.transform.rotation, endMarker2.transform.localRotation, fracJourney);
      }

      if (cameraMain.transform.position == endTarget.position)
      {
        isLerping = false;
      }
    }
    // Runs every frame, so the next glideTo starts from the camera's current spot. During a glide
    // the start point also moves each frame while startTime and journeyLength stay fixed, so the
    // motion eases out instead of keeping a constant speed.
    startMarker.position = cameraMain.transform.position;
  }

  /// <summary>
  /// Also called from Start when coming back from gameplay.
  /// </summary>
  public void PlayButton()
  {
    mainMenu.SetActive(false);
    CarSelect.SetActive(true);
    checkCarButtonMode();
    Analytics.CustomEvent("MainMenu Play Clicked");
    FindObjectOfType<SoundManager>().PlayClickSound();
    unlockEverythingOffer.SetActive(false);
    glideTo(endMarker);
  }
  /// <summary>
  /// mode indexes both Modes and the per-mode "Car" + mode unlock key.
  /// </summary>
  public void EquipCar(int mode)
  {
    Modes[mode].SetActive(true);
    CarSelect.SetActive(false);
    levelSelect.SetActive(true);
    Analytics.CustomEvent("MainMenu car Selected");
    CheckLevels(mode);
    FindObjectOfType<SoundManager>().PlayClickSound();
    UpdateCoins();
    glideTo(endMarker2);
  }

  /// <summary>
  /// The first unlockedLevels buttons get their lock overlay (child 0) hidden and a global number i
  /// + offset + 1. Example: mode 2 with 3 unlocked numbers buttons 0–2 as 21, 22 and 23. Locked
  /// buttons keep whatever levelNo they had.
  /// </summary>
  void CheckLevels(int mode)
  {
    int unlockedLevels = PlayerPrefs.GetInt("Car" + mode, 1);
    int levelOffset = 0;
    if (mode == 0)
    {
      levelOffset = 0;
    }
    else if (mode == 1)
    {
      levelOffset = 10;
    }
    else if (mode == 2)
    {
      levelOffset = 20;
    }
    else if (mode == 3)
    {
      levelOffset = 30;
    }
    Debug.Log(" " + unlockedLevels + " " + unlockedLevels);
    for (int i = 0; i < levels.Length; i++)
    {
      if (i < unlockedLevels)
      {
        levels[i].transform.GetChild(0).gameObject.SetActive(false);
        levels[i].GetComponent<LevelUnlocks>().levelNo = i + levelOffset + 1;
      }
      else
      {
        levels[i].transform.GetChild(0).gameObject.SetActive(true);
      }
    }
  }
  IEnumerator WaitForNoCoins()
  {
    noCoinsPopUp.SetActive(true);
    yield return new WaitForSecondsRealtime(3);
  }
  /// <summary>
  /// "Bought" holds one character per bought car index, matched one by one, so only indices 0–9 can
  /// be recorded; "12" means cars 1 and 2.
  /// </summary>
  bool checkIfCarBought(int carNo)

  {
    string boughtCars = PlayerPrefs.GetString("Bought", string.Empty);
    for (int i = 0; i < boughtCars.Length; i++)
    {
      if (boughtCars[i].ToString() == carNo.ToString())
      {
        return true;
      }
    }

    return false;
  }
  /// <summary>
  /// Car 0 never shows a price; other cars show pricesSprite[currentCar] until bought, so
  /// pricesSprite needs an entry for each car index.
  /// </summary>
  void checkCarButtonMode()
  {
    if (checkIfCarBought(currentCar))
    {
      prices.gameObject.SetActive(false);
    }
    else
    {
      if (currentCar != 0)
      {
        prices.gameObject.SetActive(true);
        prices.sprite = pricesSprite[currentCar];
      }
      else
      {
        prices.gameObject.SetActive(false);
      }

    }
  }
  void AfterEquipClicked()
  {
  }
  /// <summary>
  /// Leaves only the current car active.
  /// </summary>
  void checkCar()
  {
    for (int i = 0; i < cars.Length; i++)
    {
      cars[i].SetActive(false);
    }
    cars[currentCar].SetActive(true);
  }
  /// <summary>
  /// Hides the lock on buttons 0 up to unlockLevels inclusive; with unlockLevels 1, buttons 0 and 1
  /// are open.
  /// </summary>
  void checkLevels()
  {
    for (int i = 0; i < levels.Length; i++)
    {
      if (i <= unlockLevels)
      {
        levels[i].transform.GetChild(0).gameObject.SetActive(false);
      }
      else
      {
        levels[i].transform.GetChild(0).gameObject.SetActive(true);
      }
    }
  }
  void UpdateCoins()
  {
    for (int i = 0; i < coinText.Length; i++)
    {
      // Adding the empty string turns the saved coin count into text.
      coinText[i].text = PlayerPrefs.GetInt("Coins", 0) + string.Empty;
    }
  }

  /// <summary>
  /// The click sound plays even when already at the first car.
  /// </summary>
  public void left()
  {
    if (currentCar > 0)
    {
      for (int i = 0; i < cars.Length; i++)
      {
        cars[i].SetActive(false);
      }
      currentCar--;
      checkCarButtonMode();
      // Moves the newly shown car onto carPoint before showing it.
      cars[currentCar].transform.position = carPoint.transform.position;
      cars[currentCar].SetActive(true);
    }
    FindObjectOfType<SoundManager>().PlayClickSound();
  }

  public void right()
  {
    if (currentCar < (cars.Length - 1))
    {
      for (int i = 0; i < cars.Length; i++)
      {
        cars[i].SetActive(false);
      }
      currentCar++;
      checkCarButtonMode();
      cars[currentCar].transform.position = carPoint.transform.position;
      cars[currentCar].SetActive(true);

    }
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void UnlockAllCars()
  {
    FindObjectOfType<PurchaseCoins>().UnlockAllCarsbutton();
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void UnlockAllLevels()
  {
    FindObjectOfType<PurchaseCoins>().UnlockedAllLevels();
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  /// <summary>
  /// An active first child on the button marks the level as locked, and then only the sound and
  /// analytics run. The interstitial is skipped once ShowAds is 1.
  /// </summary>
  public void LevelSelect(int no, GameObject button)
  {
    if (!button.transform.GetChild(0).gameObject.activeSelf)
    {
      PlayerPrefs.SetInt("LevelNo", no);
      loading.SetActive(true);
      StartCoroutine("WaitForLoading");
      if (ConsoliAds.Instance != null)
      {
        if (PlayerPrefs.GetInt("ShowAds", 0) != 1)
        {
          ConsoliAds.Instance.ShowInterstitial(2);
        }
      }
    }
    FindObjectOfType<SoundManager>().PlayClickSound();
    Analytics.CustomEvent("MainMenu level Selected");
  }
  /// <summary>
  /// Waits in real time, unaffected by timeScale, then fills the bar with load progress. At 0.9 it
  /// shows a full bar and lets the scene activate, which ends the loop.
  /// </summary>
  IEnumerator WaitForLoading()
  {
    yield return new WaitForSecondsRealtime(2);
    sceneAo = SceneManager.LoadSceneAsync("CarParking");
    sceneAo.allowSceneActivation = false;
    while (!sceneAo.isDone)
    {
      loadingProgbar.fillAmount = sceneAo.progress;

      if (sceneAo.progress >= LOAD_READY_PERCENTAGE)
      {
        loadingProgbar.fillAmount = 1f;
        sceneAo.allowSceneActivation = true;
      }
      Debug.Log(sceneAo.progress);
      yield return null;
    }
  }


  public void backFromLevelSelect()
  {
    CarSelect.SetActive(true);
    levelSelect.SetActive(false);
    checkCarButtonMode();
    FindObjectOfType<SoundManager>().PlayClickSound();
    unlockEverythingPopUp.SetActive(false);
    glideTo(endMarker);
  }
  public void backFromCarSelect()
  {
    mainMenu.SetActive(true);
    CarSelect.SetActive(false);
    unlockEverythingPopUp.SetActive(false);
    FindObjectOfType<SoundManager>().PlayClickSound();
    // Waits for WaitForAnimator to hand the camera back to its animation.
    StartCoroutine("WaitForAnimator");
  }
  // Hands the camera from its animation to the glide that Update runs towards target.
  void glideTo(Transform target)
  {
    cameraMain.GetComponent<Animator>().enabled = false;
    endTarget = target;
    startTime = Time.time;
    journeyLength = Vector3.Distance(startMarker.position, endTarget.position);
    isLerping = true;
  }
  /// <summary>
  /// After one second, stops any glide and restarts cameraAnimation from its first frame; Update
  /// then keeps startMarker following it.
  /// </summary>
  IEnumerator WaitForAnimator()
  {
    yield return new WaitForSeconds(1);
    isLerping = false;
    this.cameraMain.GetComponent<Animator>().enabled = true;
    this.cameraMain.GetComponent<Animator>().Play("cameraAnimation", -1, 0f);
  }
  public void backFromSettings()
  {
    mainMenu.SetActive(true);
    Settings.SetActive(false);
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void openSettings()
  {
    mainMenu.SetActive(false);
    Settings.SetActive(true);
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  /// <summary>
  /// On passes 0 to the sound manager, off passes 1.
  /// </summary>
  public void bGToggle()
  {
    if (bfxToggle.isOn)
    {
      FindObjectOfType<SoundManager>().CheckSoundsbfx(0);

    }
    else
    {
      FindObjectOfType<SoundManager>().CheckSoundsbfx(1);
    }
  }
  public void sfxToggle(Toggle toggle)
  {
    if (toggle.isOn)
    {
      FindObjectOfType<SoundManager>().CheckSoundsbfx(0);
    }
    else
    {
      FindObjectOfType<SoundManager>().CheckSoundsbfx(1);
    }
  }
  public void SelectCarControls(int controlNo)
  {
    // Must be a valid index into carControlsButton, since CheckControls uses it to pick a button.
    PlayerPrefs.SetInt("CarControls", controlNo);
    FindObjectOfType<SoundManager>().PlayClickSound();
    CheckControls();
  }
  public void More()
  {
    Application.OpenURL(moreLink);
    FindObjectOfType<SoundManager>().PlayClickSound();
  }

  public void Rate()
  {
    Application.OpenURL(rateLink);
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void BuyCoins()
  {
    ShopCoinsPanel.SetActive(true);
  }
  public void privacyPolicy()
  {
    Application.OpenURL(privacyLink);
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void RemoveAds()
  {
    FindObjectOfType<PurchaseCoins>().RemoveAdsPermanent();
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void UnlockAll()
  {
    FindObjectOfType<PurchaseCoins>().UnlockEverythingButton();
    FindObjectOfType<SoundManager>().PlayClickSound();
  }
  public void succesfullUnlockAll()
  {
    succesfullUnlockLevel();
    succesfullUnlockCars();
  }
  public void succesfullUnlockLevel()
  {
    // 40 is the top of checkMode's highest band, so all four modes are enabled on the next Start.
    PlayerPrefs.SetInt("UnlockLevels", 40);
  }
  public void succesfullUnlockCars()
  {
    // Marks cars 1 and 2 as bought under checkIfCarBought's per-character match; car 0 never shows
    // a price.
    PlayerPrefs.SetString("Bought", "12");
  }
  public void OnCoinSuccesfull(int coinBought)
  {
    // Adds to the saved total, then refreshes every coin label.
    PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + coinBought);
    UpdateCoins();
  }
  void CheckControls()
  {
    // Dims every control button to half alpha, then shows the saved choice at full alpha.
    Color buttonColor = new Color(1, 1, 1, 0.5f);
    for (int i = 0; i < carControlsButton.Length; i++)
    {
      carControlsButton[i].gameObject.GetComponent<Image>().color = buttonColor;
    }
    buttonColor = new Color(1, 1, 1, 1);
    carControlsButton[PlayerPrefs.GetInt("CarControls", 0)].gameObject.GetComponent<Image>().color = buttonColor;

  }
}

/*
 * Sets up one level run and records how it ends. Awake reads the saved car and level unless
 * debugging, spawns the car prefab for that level and the level prefab, then finds the
 * UIController; Start hides the ad banner after one second. LevelFail and LevelComplete each start
 * the matching UIController coroutine and log an analytics event. The shared isFinished flag lets
 * only the first of them run per load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject[] playerCars;
    public GameObject[] levels;
    public int levelNo;
    public int activeCar;
    public UIController UC;
    public bool isDebugging;
    public bool isFinished;
    private void Awake()
    {
        // Restores normal speed on each load, since timeScale carries over between scenes.
        Time.timeScale = 1;
        if(!isDebugging)
        {
            activeCar = PlayerPrefs.GetInt("CarNo", 0);
            levelNo = PlayerPrefs.GetInt("LevelNo", 0);
        }

        // Ten levels per car: 1–10 use car 0, 11–20 car 1, 21–30 car 2, 31 and up car 3. This
        // overrides the saved CarNo.
        if (levelNo <= 10)
        {
            Instantiate(playerCars[0]);
            activeCar = 0;
        }
        else if (levelNo > 10 && levelNo <= 20)
        {
            Instantiate(playerCars[1]);
            activeCar = 1;
        }
        else if (levelNo > 20 && levelNo <= 30)
        {
            Instantiate(playerCars[2]);
            activeCar = 2;
        }
        else
        {
            Instantiate(playerCars[3]);
            activeCar = 3;
        }
        // levels is zero-based, so level 1 loads levels[0].
        Instantiate(levels[levelNo-1]);
        UC = FindObjectOfType<UIController>();
        Analytics.CustomEvent("Game start car = " + activeCar + " level = " + levelNo);

    }
    private void Start()
    {
        StartCoroutine("waitForKillBanner");
    }
    IEnumerator waitForKillBanner()
    {
        yield return new WaitForSeconds(1);
        if (ConsoliAds.Instance != null)
        {
            ConsoliAds.Instance.HideBanner();
        }
    }



    public void LevelFail()
    {
        if (!isFinished)
        {
            UC.StartCoroutine("LevelFail");
            Debug.Log("Level Fail");
            Analytics.CustomEvent("Game fail car = " + activeCar + " level = " + levelNo);

            isFinished = true;
        }


    }

    public void LevelComplete()
    {

        if (!isFinished)
        {
            UC.StartCoroutine("LevelComplete");
            Analytics.CustomEvent("Game complete car = " + activeCar + " level = " + levelNo);
            // Once set, later calls to either method do nothing, so a LevelFail after the finish
            // line is crossed is ignored.
            isFinished = true;
        }
    }

}

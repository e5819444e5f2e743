/*
 * Builds the two scenes in code: Register adds MainMenu and CarParking to Host, whose list order
 * gives them build indices 0 and 1, and each builder creates objects with Make and sets the script
 * fields an inspector would. Builders run while Host is building, so Awake waits until the whole
 * scene exists and Activate wakes it. The player cars and the levels are prefabs, outside the live
 * scene; only copies made with Instantiate run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands for the two scene files, which are not written: builds each scene's objects, components and
/// inspector values in code. Sprites, materials and audio clips are blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.AddScene("MainMenu", MainMenu);
        Host.AddScene("CarParking", CarParking);
    }

    /// <summary>
    /// The object registers itself with Host when it is created; SetActive here wakes nothing while
    /// a scene is building, so active and inactive objects alike wait for Activate.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(0, 0, z);
        g.SetActive(active);
        return g;
    }

    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    static void MainMenu()
    {
        // The menu root and its panels all start inactive, so none of them can be found until, for
        // instance, the consent object's AcceptConsent turns on the root and the main panel.
        var mc = Make<MainMenuController>("Menu", null, false);
        var menu = mc.gameObject;
        mc.mainMenu = Make("MainPanel", menu, false);
        mc.CarSelect = Make("CarSelect", menu, false);
        mc.levelSelect = Make("LevelSelect", menu, false);
        mc.Settings = Make("Settings", menu, false);
        mc.loading = Make("Loading", menu, false);
        mc.loadingProgbar = Make<Image>("LoadingBar", mc.loading);
        mc.ShopCoinsPanel = Make("CoinShop", menu, false);
        mc.unlockEverythingPopUp = Make("UnlockEverythingPopUp", menu, false);
        mc.unlockEverythingOffer = Make("UnlockEverythingOffer", menu, false);
        mc.noCoinsPopUp = Make("NoCoinsPopUp", menu, false);
        mc.moreLink = "https://example.com/more-games";
        mc.rateLink = "https://example.com/rate";
        mc.privacyLink = "https://example.com/privacy";
        mc.coinText = new[] { Make<Text>("Coins", mc.mainMenu), Make<Text>("CarSelectCoins", mc.CarSelect), Make<Text>("ShopCoins", mc.ShopCoinsPanel) };
        mc.bfxToggle = Make<Toggle>("BgToggle", mc.Settings);
        mc.SfxToggle = Make<Toggle>("SfxToggle", mc.Settings);
        mc.carControlsButton = Enumerable.Range(0, 4).Select(i => Make<Button>("Control" + i, mc.Settings)).ToArray();
        foreach (var b in mc.carControlsButton) b.gameObject.AddComponent<Image>();
        mc.prices = Make<Image>("Price", mc.CarSelect, false);
        mc.pricesSprite = Enumerable.Range(0, 4).Select(i => new Sprite { name = "Price" + i }).ToArray();
        mc.Modes = Enumerable.Range(0, 4).Select(i => Make("Mode" + i, mc.levelSelect, false)).ToArray();
        // Only Mode0's button stays interactable; the buttons of the other three modes are added
        // disabled.
        foreach (var mode in mc.Modes.Skip(1)) mode.AddComponent<Button>().interactable = false;
        mc.Modes[0].AddComponent<Button>();
        // Range(1, 10) counts 1 to 10, giving LevelButton1 to LevelButton10, each active and each
        // with a Lock child.
        mc.levels = Enumerable.Range(1, 10).Select(i => Make("LevelButton" + i, mc.levelSelect)).ToArray();
        foreach (var level in mc.levels)
        {
            Make("Lock", level);
            level.AddComponent<LevelUnlocks>();
        }
        mc.ratePanel = Make("RatePanel", menu, false);
        var stars = Make<StarsPanel>("Stars", mc.ratePanel);
        stars.mainRate = mc.ratePanel;
        stars.starEmptyImage = new Sprite { name = "StarEmpty" };
        stars.totalStars = Enumerable.Range(1, 5).Select(i => Make<Image>("Star" + i, stars.gameObject)).ToArray();
        foreach (var star in stars.totalStars) star.sprite = new Sprite { name = "StarFull" };
        stars.feedBack = Make("FeedBack", menu, false);
        stars.valuableFeedBack = Make("ValuableFeedBack", menu, false);

        // Four root cars sit at z 5 with only Car0 active; the camera and the start marker sit at
        // z -10.
        mc.cars = Enumerable.Range(0, 4).Select(i => Make("Car" + i, null, i == 0, 5)).ToArray();
        mc.carPoint = Make("CarPoint", null, true, 5);
        mc.carPivot = Make("CarPivot", null, true, 5);
        mc.cameraMain = Make("Camera", null, true, -10);
        mc.cameraMain.AddComponent<Animator>();
        mc.startMarker = Make("StartMarker", null, true, -10).transform;
        mc.endMarker = Make("EndMarker", null, true, -4).transform;
        mc.endMarker2 = Make("EndMarker2", null, true, 20).transform;
        mc.endMarker2.localRotation = new Quaternion(0, 1, 0, 0);

        var splash = Make<closeSplash>("Splash");
        var consent = Make<concentScript>("Consent", null, false);
        // The splash and the consent script share one controller and one main panel; the splash
        // also holds the consent object, which starts inactive.
        splash.mc = consent.mc = mc;
        splash.mainMenuPanel = consent.mainMenuPanel = mc.mainMenu;
        splash.concentScript = consent.gameObject;
        Make<PurchaseCoins>("Store");
        Sounds();
    }

    static void CarParking()
    {
        var gm = Make<GameManager>("GameManager");
        gm.playerCars = Enumerable.Range(0, 4).Select(i =>
        {
            var car = Host.Prefab("PlayerCar" + i);
            car.AddComponent<Rigidbody>();
            car.AddComponent<RCC_CarControllerV3>();
            // The Player tag is on a grandchild named Collider under Body, and a search by tag
            // finds it only on live copies of the car.
            Make<Collider>("Collider", Make("Body", car)).gameObject.tag = "Player";
            return car;
        }).ToArray();
        // Select passes each number to Level, so levels[0] is built from Level1 and levels[39]
        // from Level40.
        gm.levels = Enumerable.Range(1, 40).Select(Level).ToArray();

        var ui = Make<UIController>("UI");
        ui.levelComplete = Make("LevelComplete", ui.gameObject, false);
        ui.levelFail = Make("LevelFail", ui.gameObject, false);
        // ReviveButton is inactive inside the inactive fail panel, so turning the panel on does
        // not show it.
        ui.ReviveButton = Make("ReviveButton", ui.levelFail, false);
        ui.controlsPanel = Make("Controls", ui.gameObject);
        ui.RccMobile = ui.controlsPanel.AddComponent<RCC_MobileButtons>();
        ui.pausePanel = Make("Pause", ui.gameObject, false);
        ui.loading = Make("Loading", ui.gameObject, false);
        ui.loadingProgbar = Make<Image>("LoadingBar", ui.loading);
        ui.TutorialPanel = Make("Tutorial", ui.gameObject, false);
        ui.bgSound = Make<Toggle>("BgToggle", ui.gameObject);
        ui.sfxSound = Make<Toggle>("SfxToggle", ui.gameObject);
        Sounds();
    }

    // A level: the finish line, an animated obstacle, a loaded obstacle, the ground and, on even
    // levels, a reviveManager with two checkpoints.
    static GameObject Level(int levelNo)
    {
        var level = Host.Prefab("Level" + levelNo);
        var finish = Make<Collider>("FinishLine", level);
        // Because the finish line is a trigger, a touch on it sends OnTriggerEnter to FinishLine
        // with the other object's collider.
        finish.isTrigger = true;
        finish.gameObject.AddComponent<FinishLine>();
        var obstacleParent = Make("ObstacleParent", level);
        obstacleParent.AddComponent<Animator>();
        Obstacle("Obstacle", obstacleParent);
        // The loaded obstacle sits directly under the level, not under the animated parent, and
        // has its own Animator.
        var loaded = Obstacle("LoadedObstacle", level);
        loaded.isLoadedObs = true;
        loaded.gameObject.AddComponent<Animator>();
        Make<Collider>("Ground", level).gameObject.tag = "ground";
        // Only even levels get revive checkpoints: Level2 does, Level3 does not.
        if (levelNo % 2 == 0)
        {
            var rm = Make<reviveManager>("ReviveManager", level);
            GameObject previous = null;
            // Checkpoint1 has no previous point and Checkpoint2 points back to Checkpoint1;
            // Respawn1 and Respawn2 sit at z 10 and z 20 under their checkpoints.
            for (int i = 1; i <= 2; i++)
            {
                var checkpoint = Make<Collider>("Checkpoint" + i, rm.gameObject);
                checkpoint.isTrigger = true;
                var point = checkpoint.gameObject.AddComponent<reviveTriggerPoint>();
                point.Rm = rm;
                point.previousPosition = previous;
                Make("Respawn" + i, checkpoint.gameObject, true, 10 * i);
                previous = checkpoint.gameObject;
            }
        }
        return level;
    }

    static obstacles Obstacle(string name, GameObject parent)
    {
        var obstacle = Make<Collider>(name, parent).gameObject;
        obstacle.AddComponent<Renderer>().material = new Material { name = "Paint" };
        var script = obstacle.AddComponent<obstacles>();
        script.materialCollision = new Material { name = "Crash" };
        return script;
    }

    /// <summary>
    /// Both builders call this, so each scene has its own SoundManager, which is dropped with the
    /// rest of the scene on the next load.
    /// </summary>
    static void Sounds()
    {
        var sm = Make<SoundManager>("SoundManager");
        sm.bgMusic = Make<AudioSource>("Music", sm.gameObject);
        sm.clickSound = Make<AudioSource>("Click", sm.gameObject);
        sm.impactSound = Make<AudioSource>("Impact", sm.gameObject);
    }
}

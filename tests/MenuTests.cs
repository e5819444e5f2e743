/*
 * Drives the main menu scene the way a player would and checks the panels, prefs and console
 * output that result. The first test starts from a fresh run, so it sees the splash and the
 * consent panel. The other tests use Play.Menu, which starts as a returning player already on the
 * main panel. Some tests reload the scene with Host.Load to check how later visits differ. The
 * purchase test switches the billing store's answer between refusing and paying.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>
    /// The controller is looked up on each access because scene loads replace it.
    /// </summary>
    static MainMenuController Menu => Object.FindObjectOfType<MainMenuController>();

    [Fact]
    public void FirstLaunchAsksConsentBeforeTheMenuAndLaterVisitsSkipTheSplash()
    {
        // No prefs are set, so this is a first launch and consent has to be asked.
        Start("MainMenu");
        Do("click Splash closeSplashScreen", "wait 0.2");
        Expect("Consent", "!MainPanel");
        Do("click Consent AcceptConsent", "wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("showConsent"));
        Expect("MainPanel", "!Consent");
        // A reload within the same run keeps the statics, so the splash is skipped on this visit.
        Host.Load("MainMenu");
        Host.Wait(0.2f);
        Expect("!Splash", "MainPanel");

        // A fresh run with showConsent already saved goes straight to the main panel.
        Play.Menu();
        Expect("MainPanel", "!Consent");
    }

    [Fact]
    public void PlayOpensCarSelectAndVisitsBackFromALevelBringOfferAndRatePanel()
    {
        Play.Menu(("CarNo", 1));
        Do("click Menu PlayButton", "wait 0.5");
        Expect("CarSelect", "!MainPanel", "!UnlockEverythingOffer");
        Assert.Equal("Price1", Get<Image>("Price").sprite.name);
        // Opening car select stops the camera animator and moves the camera forward, past z = -10.
        Assert.False(Get<Animator>("Camera").enabled);
        Assert.True(GameObject.Find("Camera").transform.position.z > -10);

        // Range(2, 3) yields visits 2, 3 and 4; Select is lazy, so the loads only run when
        // Assert.Equal enumerates the sequence.
        var popUps = Enumerable.Range(2, 3).Select(visit =>
        {
            // Clearing isMainMenu before the load makes the menu open on car select, as it does
            // after coming back from a level.
            MainMenuController.isMainMenu = false;
            Host.Load("MainMenu");
            Host.Wait(0.2f);
            Expect("CarSelect");
            return (Shown("UnlockEverythingOffer"), Shown("RatePanel"));
        });
        // Visit 2 shows the offer, visit 3 shows nothing, and visit 4 shows both the offer and the
        // rate panel.
        Assert.Equal(new[] { (true, false), (false, false), (true, true) }, popUps);
    }

    [Fact]
    public void BrowsingCarsStopsAtEitherEndAndShowsPrices()
    {
        Play.Menu();
        // Going left from the first car stays on Car0, which has no price shown.
        Do("click Menu PlayButton", "click Menu left");
        Expect("Car0", "!Price");
        Do("click Menu right");
        Expect("Car1", "!Car0");
        Assert.Equal("Price1", Get<Image>("Price").sprite.name);
        // Three steps right from Car1 still end on Car3, so browsing stops at the last car.
        Do("click Menu right", "click Menu right", "click Menu right");
        Expect("Car3");
        // With the Bought pref set, Car2 shows no price when browsing back to it.
        PlayerPrefs.SetString("Bought", "12");
        Do("click Menu left");
        Expect("Car2", "!Price");
    }

    [Fact]
    public void EquipCarOpensItsModesLevelsWithTheModesNumbers()
    {
        Play.Menu(("Car2", 3));
        Do("click Menu PlayButton", "wait 3", "click Menu EquipCar 2", "wait 0.5");
        Expect("LevelSelect", "Mode2");
        // With mode 2 equipped, buttons 1 to 3 carry level numbers 21 to 23.
        Assert.Equal(new[] { 21, 22, 23 }, new[] { 1, 2, 3 }.Select(i => Get<LevelUnlocks>("LevelButton" + i).levelNo));
        // With Car2 at 3, the first child of each of the first three level buttons is hidden and
        // that of the fourth is shown.
        Assert.Equal(new[] { false, false, false, true }, Menu.levels.Take(4).Select(b => b.transform.GetChild(0).gameObject.activeSelf));
        Assert.NotEqual(1, GameObject.Find("Camera").transform.rotation.w);
    }

    [Fact]
    public void PickingALevelLoadsItUnlessItIsLocked()
    {
        var output = Play.Menu();
        // Button 2 is locked here, so nothing loads, LevelNo is not saved and no interstitial is
        // logged.
        Do("click Menu PlayButton", "click Menu EquipCar 0", "click LevelButton2 levelSelect");
        Expect("!Loading");
        Assert.False(Host.prefs.ContainsKey("LevelNo"));
        Assert.DoesNotContain("interstitial", output.ToString());

        // Button 1 saves LevelNo 1, shows Loading and logs an interstitial, and the level appears
        // after three seconds.
        Do("click LevelButton1 levelSelect");
        Expect("Loading");
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
        Assert.Contains("Ads: interstitial 2", output.ToString());
        Do("wait 3");
        Expect("Level1(Clone)");
    }

    [Fact]
    public void BackGoesToCarSelectThenToTheMainPanelAndTheCameraAnimation()
    {
        var output = Play.Menu();
        // Back from level select returns to car select, not the main panel.
        Do("click Menu PlayButton", "click Menu EquipCar 0", "click Menu backFromLevelSelect");
        Expect("CarSelect", "!LevelSelect");
        Do("click Menu backFromCarSelect", "wait 1");
        Expect("MainPanel", "!CarSelect");
        Assert.True(Get<Animator>("Camera").enabled);
        Assert.Contains("Animator: Camera plays cameraAnimation", output.ToString());
    }

    [Fact]
    public void SettingsSaveTheControlsAndTheTogglesMuteTheMusic()
    {
        Play.Menu();
        Do("click Menu openSettings", "click Menu SelectCarControls 2");
        Assert.Equal(2, PlayerPrefs.GetInt("CarControls"));
        // Only the chosen button, index 2, is fully opaque; the other three are at half alpha.
        Assert.Equal(new[] { 0.5f, 0.5f, 1, 0.5f }, Menu.carControlsButton.Select(b => b.GetComponent<Image>().color.a));
        Do("toggle BgToggle", "click Menu bGToggle");
        Assert.True(Get<AudioSource>("Music").mute);
        Do("toggle BgToggle", "click Menu bGToggle");
        Assert.False(Get<AudioSource>("Music").mute);
        // Turning effects off also mutes the music, and that state lasts after leaving settings.
        Do("toggle SfxToggle", "click Menu sfxToggle SfxToggle", "click Menu backFromSettings");
        Assert.True(Get<AudioSource>("Music").mute);
        Expect("MainPanel", "!Settings");
    }

    [Fact]
    public void RatingEmptiesTheStarsAboveAndOpensTheFeedbackForItsScore()
    {
        var output = Play.Menu();
        // The rate panel is opened directly because nothing in this run has shown it yet.
        Menu.ratePanel.SetActive(true);
        var stars = Object.FindObjectOfType<StarsPanel>();
        // Star index 1 fills stars 0 and 1, so the score is 2, as the analytics line shows.
        Do("click Stars starClicked 1", "wait 0.5");
        Assert.Equal(new[] { "StarFull", "StarFull", "StarEmpty", "StarEmpty", "StarEmpty" }, stars.totalStars.Select(s => s.sprite.name));
        Expect("ValuableFeedBack", "!RatePanel", "!FeedBack");
        Assert.Contains("Analytics: rated stars = 2", output.ToString());
        // mainRate is shown again, because the first rating hid the rate panel.
        stars.mainRate.SetActive(true);
        // Index 4 gives five stars, which opens FeedBack instead of ValuableFeedBack.
        Do("click Stars starClicked 4", "wait 0.5");
        Expect("FeedBack", "!RatePanel");
    }

    [Fact]
    public void LinksOpen()
    {
        var output = Play.Menu();
        Do("click Menu More", "click Menu Rate", "click Menu privacyPolicy");
        foreach (var link in new[] { "more-games", "rate", "privacy" })
            Assert.Contains("OpenURL: https://example.com/" + link + "\n", output.ToString());
    }

    [Fact]
    public void CoinLabelsShowTheBalanceAndABoughtPackAddsToIt()
    {
        Play.Menu(("Coins", 100));
        Assert.Equal("100", Get<Text>("Coins").text);
        // Adding a 50-coin pack to 100 must update every coin label, not only the one checked
        // first.
        Do("click Menu OnCoinSuccesfull 50", "click Menu BuyCoins");
        Expect("CoinShop");
        Assert.All(Menu.coinText, label => Assert.Equal("150", label.text));
    }

    [Fact]
    public void PurchasesUnlockOnlyWhenPaid()
    {
        var output = Play.Menu();
        // While the store refuses payment, none of the four purchases saves a pref.
        Do("click Menu UnlockAllCars", "click Menu UnlockAllLevels", "click Menu UnlockAll", "click Menu RemoveAds");
        Assert.Equal(new[] { "showConsent" }, Host.prefs.Keys);
        // Four refusals split the output into five parts.
        Assert.Equal(5, output.ToString().Split("Log: Purchase refused").Length);

        BillingStore.answerPaid = true;
        Do("click Menu UnlockAll");
        // Paying for everything at once saves the same values as the three separate purchases
        // below.
        Assert.Equal(("12", 40), (PlayerPrefs.GetString("Bought"), PlayerPrefs.GetInt("UnlockLevels")));
        Host.prefs.Remove("Bought");
        Host.prefs.Remove("UnlockLevels");
        Do("click Menu UnlockAllCars", "click Menu UnlockAllLevels", "click Menu RemoveAds");
        Assert.Equal(("12", 40, 1), (PlayerPrefs.GetString("Bought"), PlayerPrefs.GetInt("UnlockLevels"), PlayerPrefs.GetInt("ShowAds")));

        Host.Load("MainMenu");
        Host.Wait(0.2f);
        Assert.All(Menu.Modes, mode => Assert.True(mode.GetComponent<Button>().interactable));
        // Clearing the log leaves only this play-through's output to search.
        output.GetStringBuilder().Clear();
        Do("click Menu PlayButton", "click Menu EquipCar 0", "click LevelButton1 levelSelect", "wait 3", "click UI PauseButton");
        Expect("Level1(Clone)");
        // With ads removed, neither loading a level nor pausing logs an interstitial.
        Assert.DoesNotContain("interstitial", output.ToString());
    }
}

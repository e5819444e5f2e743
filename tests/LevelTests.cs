/*
 * Plays the car-parking level scene through the Play helpers and checks what shows, what gets
 * saved and what gets logged. Each test starts a fresh run with saved prefs, then sends commands
 * and waits. It then checks which objects are shown, reads component fields and searches the
 * captured console output. Later steps reload the scene with Host.Load instead of Start, so prefs
 * and statics carry over, as they would when a player moves on to another level.
 */
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
    /// <summary>
    /// Reads the canControl flag of the first car controller found, so it follows the car currently
    /// in the scene.
    /// </summary>
    static bool Controlled => Object.FindObjectOfType<RCC_CarControllerV3>().canControl;
    static bool Muted => Get<AudioSource>("Music").mute;

    [Fact]
    public void ALevelBringsItsModesCarTheTutorialOnceAndTheSavedControls()
    {
        // Level 10 with controls type 2 saved; the returned writer collects everything the game
        // prints, for the log checks below.
        var output = Start("CarParking", ("LevelNo", 10), ("CarControls", 2));
        Expect("PlayerCar0(Clone)", "Level10(Clone)", "Tutorial");
        Assert.Equal(2, Object.FindObjectOfType<RCC_MobileButtons>().controllerType);
        // The tutorial is shown at first and is hidden again after three seconds.
        Do("wait 3");
        Expect("!Tutorial");
        Assert.Contains("Ads: banner hidden", output.ToString());

        // Each pair is a level number and the car it must spawn: levels 11 and 20 give car 1, 21
        // gives car 2 and 31 gives car 3.
        foreach (var (level, car) in new[] { (11, 1), (20, 1), (21, 2), (31, 3) })
        {
            PlayerPrefs.SetInt("LevelNo", level);
            // Reloading without Start keeps the state from the first load, so the tutorial must
            // stay hidden on these levels.
            Host.Load("CarParking");
            // One frame lets the scene spawn its car before the checks.
            Host.Frame();
            Expect($"PlayerCar{car}(Clone)", "!Tutorial");
            Assert.Equal(car, Object.FindObjectOfType<GameManager>().activeCar);
        }
    }

    [Fact]
    public void TheFinishCompletesTheLevelAndOnlyTheNewestLevelMovesTheModesProgress()
    {
        // Level 12, with the Car1 progress pref at 2 before the finish.
        Start("CarParking", ("LevelNo", 12), ("Car1", 2));
        Do("wait 0.1", "touch FinishLine");
        Assert.False(Controlled);
        Assert.Equal(2, Object.FindObjectOfType<Rigidbody>().drag);
        // After the finish, touching an obstacle must not fail the level; the panels are checked
        // after the three-second delay.
        Do("touch Obstacle", "wait 3");
        Expect("LevelComplete", "!LevelFail", "!Controls");
        Assert.Equal(3, PlayerPrefs.GetInt("Car1"));

        // The prefs survive the reload, so finishing level 12 a second time must leave Car1 at 3.
        Host.Load("CarParking");
        Do("wait 0.1", "touch FinishLine", "wait 2");
        Expect("LevelComplete");
        Assert.Equal(3, PlayerPrefs.GetInt("Car1"));
    }

    [Fact]
    public void ACrashStopsTheCarBlinksTheObstacleAndFailsTheLevel()
    {
        var output = Start("CarParking", ("LevelNo", 1));
        Do("wait 0.1", "touch Obstacle", "wait 0.5");
        Assert.False(Controlled);
        Assert.Contains("Sound: Impact", output.ToString());
        Assert.False(Get<Animator>("ObstacleParent").enabled);
        Assert.Equal("Crash", Get<Renderer>("Obstacle").material.name);
        // The fail panel is still hidden 2.5 seconds after the crash and shown by 3 seconds.
        Do("wait 2");
        Expect("!LevelFail");
        Do("wait 0.5");
        Expect("LevelFail", "!ReviveButton");

        Start("CarParking", ("LevelNo", 2));
        // Touching this obstacle alone does not fail the level within three seconds.
        Do("wait 0.1", "touch LoadedObstacle", "wait 3");
        Expect("!LevelFail");
        // Touching it together with the ground fails the level, and level 2 offers the revive
        // button.
        Do("touch LoadedObstacle Ground", "wait 3");
        Assert.False(Controlled);
        Expect("LevelFail", "ReviveButton");
    }

    [Fact]
    public void ReviveAtTheLatestCheckpointLetsTheLevelGoOn()
    {
        Start("CarParking", ("LevelNo", 2));
        // Only the latest checkpoint counts: Checkpoint1 is hidden once both are passed, and
        // revive uses Respawn2.
        Do("wait 0.1", "touch Checkpoint1", "touch Checkpoint2");
        Expect("!Checkpoint1");
        Do("touch Obstacle", "wait 3", "click UI Revive");
        Assert.Equal(GameObject.Find("Respawn2").transform.position, GameObject.Find("PlayerCar0(Clone)").transform.position);
        Assert.True(Controlled);
        Expect("!LevelFail", "Controls");
        // The revive must not leave a pending fail behind, so the panel stays hidden three seconds
        // later.
        Do("wait 3");
        Expect("!LevelFail");
        Do("touch Obstacle", "wait 3");
        Expect("LevelFail");
        Do("click UI Revive", "touch FinishLine", "wait 2");
        Expect("LevelComplete");
    }

    [Fact]
    public void PauseStallsTheLevelAndTheLevelCanBeRestartedOrLeft()
    {
        var output = Menu();
        Do("click Menu PlayButton", "click Menu EquipCar 0", "click LevelButton1 levelSelect", "wait 3");
        // While paused, the time scale is 0, so touching the finish does not complete the level
        // within three seconds.
        Do("click UI PauseButton", "touch FinishLine", "wait 3");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Ads: interstitial 3", output.ToString());
        Expect("Pause", "!LevelComplete");
        // Resuming lets the waiting finish go on, and completion appears within two seconds.
        Do("click UI Resume", "wait 2");
        Expect("!Pause", "LevelComplete");

        Do("click UI Restart", "wait 0.1");
        Expect("!LevelComplete", "Level1(Clone)");
        Do("click UI MainMenu", "wait 3");
        Expect("MainPanel");
        // Next from a completed level goes to the menu's car select, not the main panel.
        Do("click Menu PlayButton", "click Menu EquipCar 0", "click LevelButton1 levelSelect", "wait 3", "click UI Next", "wait 3");
        Expect("CarSelect", "!MainPanel");
    }

    [Fact]
    public void InLevelSettingsMuteTheMusicAndSetTheControls()
    {
        Start("CarParking", ("LevelNo", 1));
        // Music is muted while either toggle is off and only plays again once both are back on.
        Do("toggle BgToggle", "click UI bGToggle");
        Assert.True(Muted);
        Do("toggle BgToggle", "click UI bGToggle", "toggle SfxToggle", "click UI sfxToggle");
        Assert.True(Muted);
        Do("toggle SfxToggle", "click UI sfxToggle", "click UI SelectCarControls 3");
        Assert.False(Muted);
        Assert.Equal(3, Object.FindObjectOfType<RCC_MobileButtons>().controllerType);
    }
}

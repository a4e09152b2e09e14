/*
 * Runs one job of the game end to end per test. Begin loads a level, optionally with a callback
 * before the first frame, such as setting PlayerPrefs. Host.Run and Host.Frame then advance
 * simulated time. The assertions read HUD visibility and text, the CarParkGameRule in Rule, the
 * motorcycle controller in Bike, saved data from Main.Sington() and static state such as
 * Time.timeScale, PlayerPrefs and CrossPlatformInputManager axes. The waits bracket timed steps in
 * the game, so the order of runs and checks follows the game's own timeline.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// One test a job the game does, through the example's scene.
/// </summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Level 2 supplies a 90 s limit and star thresholds of 200/400/600, unlike the default level
    /// the other tests use.
    /// </summary>
    [Fact]
    public void LevelStartLoadsLevelVehicleClockCameraMusicAndStars()
    {
        // The camera pref must be written before the first frame so the rule reads index 3 at
        // start and picks Camera_Top.
        Begin(level: 2, beforeFirstFrame: () => PlayerPrefs.SetInt("CameraIndex", 3));
        Assert.True(Shown("StartBlackPanel"));
        Assert.NotNull(Find("Level2").GetComponent<RoadCreator>());
        Assert.Same(Find("Motorcycle").GetComponent<RMCRealisticMotorcycleController>(), Bike);
        Assert.Equal(90, Rule.MaxTime);
        Assert.Equal("Camera_Top", Rule.followCamera.currentView.name);
        Assert.Equal(new float[] { 200, 400, 600 }, Find("PlayerItem").GetComponent<StarScoreItem>().starScores);
        Host.Run(2.1f);
        Assert.False(Shown("StartBlackPanel"));
        Assert.Equal("Ingame", MasterAudio.playlist);
        // 90 − 2.1 = 87.9, and the 87.8..88 band leaves room for frame-step rounding in the
        // countdown.
        Assert.InRange(Rule.time, 87.8f, 88f);
    }

    /// <summary>
    /// With Begin's defaults the time-out ends in Fail, while RuleTests shows that enough money or
    /// a ready ad gives the Save Me panel instead.
    /// </summary>
    [Fact]
    public void ClockRunsOutToTimeOutThenFailScreen()
    {
        Begin();
        Rule.time = 0.5f;
        Host.Run(0.6f);
        Assert.Equal("Time Out!", Text("InfoText"));
        Assert.False(Shown("Fail"));
        // The fail screen lags the "Time Out!" text: it is still hidden 0.6 s after starting and
        // appears within a further 1.2 s, after which time is frozen.
        Host.Run(1.2f);
        Assert.True(Shown("Fail"));
        Assert.Equal("Fail", MasterAudio.lastSound);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Bike.canControl);
    }

    [Fact]
    public void CrashLeavesFirstPersonSlowsTimeDropsTheDollThenFails()
    {
        Begin();
        // The order of the two notifications decides the outcome: OutSide first means a crash,
        // while the win test posts MissionComplete first.
        NotificationCenter.DefaultCenter.PostNotification(null, "OutSide");
        NotificationCenter.DefaultCenter.PostNotification(null, "MissionComplete");
        // Index 0 is the first-person view (see the camera test), so a crash moves the camera to
        // index 1.
        Assert.Equal(1, Rule.nowCameraIndex);
        Assert.False(Bike.canControl);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal("Your vehicle crashed!", Text("FailInfo"));
        Assert.True(Shown("DollDriver"));
        // The doll is detached from its parent so it falls on its own, and the rider model is
        // hidden in its place.
        Assert.Null(Find("DollDriver").transform.parent);
        Assert.False(Shown("Rider"));
        Host.Run(2.2f);
        Assert.True(Shown("Fail"));
        Assert.False(Shown("win"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void WinShowsStarsPaysUnlocksThenShowsButtonsAndTip()
    {
        Begin();
        Rule.AddScore(250);
        Rule.AddCash(50);
        // Pickups take about a second to be credited (see the pickup test), so the run lets the
        // 250 score and 50 cash land before the win.
        Host.Run(1.1f);
        NotificationCenter.DefaultCenter.PostNotification(null, "MissionComplete");
        NotificationCenter.DefaultCenter.PostNotification(null, "OutSide");
        Assert.False(Bike.canControl);
        Assert.Equal("LevelComplete", MasterAudio.lastSound);
        // Unlike a fail, a win leaves time running at normal speed.
        Assert.Equal(1, Time.timeScale);
        Host.Run(2.1f);
        Assert.True(Shown("win"));
        // Level 1's thresholds put 250 at two stars, so Star2 lights and Star3 does not.
        Assert.True(Shown("Star2"));
        Assert.False(Shown("Star3"));
        Assert.Equal("x2", Text("StarCount"));
        // No stars were saved, so two new stars pay 2 × 100 = 200, and the 50 cash gives a total
        // bonus of 250, also the new balance.
        Assert.Equal("250", Text("TotalBonus"));
        Assert.Equal(250, Main.Sington().GetUserData().money);
        Assert.Equal(2, Main.Sington().GetNowLevelData(1).nowStars);
        Assert.True(Main.Sington().GetNowLevelData(2).isunlcok);
        Assert.False(Shown("RateOver"));
        // The rate prompt, the final buttons and the free-mode tip arrive only in a second stage,
        // 2.2 s after the win panel.
        Host.Run(2.2f);
        Assert.True(Shown("winOver"));
        Assert.True(Shown("RateOver"));
        Assert.True(Shown("FreeModeTipWindow"));
    }

    [Fact]
    public void PickupsAddScoreCashTimeAndBoost()
    {
        Begin();
        float time = Rule.time;
        Rule.AddScore(150);
        Rule.AddCash(20);
        Rule.AddTime(10);
        Rule.AddN2O(1);
        Assert.Equal("+150", Text("GetScoreText"));
        Assert.True(Shown("GetCashAnim"));
        // The score text and the star light follow the credited score only after the pickup delay;
        // 150 reaches the first star light but not the second.
        Host.Run(1.1f);
        Assert.Equal("150", Text("Score"));
        Assert.True(Shown("StarLight1"));
        Assert.False(Shown("StarLight2"));
        Assert.Equal("20", Text("RunCoins"));
        // One cash pickup of 20 is counted as one item at a rate of 20.
        Assert.Equal((1, 20), (Rule.cashNumber, Rule.cashRate));
        // The 10 added seconds minus the 1.1 s that ran gives time + 8.9, inside the checked band.
        Assert.InRange(Rule.time, time + 8.85f, time + 8.95f);
        Assert.InRange(Bike.speed, 70, 74);
    }

    /// <summary>
    /// The saved index 6 is the last camera, so the next change wraps 6 → 0 (first person) and then
    /// 0 → 1 (Camera_3). Each step is written back to PlayerPrefs.
    /// </summary>
    [Fact]
    public void CameraChangeWrapsToFirstPersonAndIsSaved()
    {
        Begin(beforeFirstFrame: () => PlayerPrefs.SetInt("CameraIndex", 6));
        Rule.CameraNextChange();
        Assert.Equal(0, PlayerPrefs.GetInt("CameraIndex", -1));
        Assert.True(Shown("FirstCamera"));
        Assert.Equal("Camera_First", Rule.followCamera.currentView.name);
        Rule.CameraNextChange();
        Assert.Equal(1, PlayerPrefs.GetInt("CameraIndex", -1));
        Assert.False(Shown("FirstCamera"));
        Assert.Equal("Camera_3", Rule.followCamera.currentView.name);
    }

    [Fact]
    public void PauseFreezesAndSilencesThenResumes()
    {
        Begin();
        Rule.ShowPause();
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Pause"));
        Assert.Equal(0, Bike.engineAudio.volume);
        float time = Rule.time;
        // A time scale of 0 stops the level clock, so a second of simulated time leaves it
        // unchanged.
        Host.Run(1);
        Assert.Equal(time, Rule.time);
        Rule.HidePause();
        Assert.Equal(1, Time.timeScale);
        // The pause panel is checked only after 1.1 s, so hiding is not taken as immediate.
        Host.Run(1.1f);
        Assert.False(Shown("Pause"));
    }

    [Fact]
    public void NavigationGoesToCoverReloadsLevelAndGoesToNextInGarage()
    {
        Begin();
        Rule.OnMenu();
        Assert.Equal("Cover", Application.loadedLevelName);
        // Leaving for the menu must destroy the level's rule object with the rest of the scene.
        Assert.Empty(Resources.FindObjectsOfTypeAll<CarParkGameRule>());
        Begin();
        CarParkGameRule first = Rule;
        Rule.ShowPause();
        Rule.OnReset();
        Assert.Equal(1, Time.timeScale);
        // The reset destroys the old rule at once, and == uses Unity's object equality, under
        // which a destroyed object equals null. The replacement exists only after one more frame.
        Assert.True(first == null);
        Host.Frame();
        Assert.NotSame(first, Rule);
        Assert.NotNull(Find("Motorcycle"));
        Rule.OnNextLevel();
        Assert.Equal("Garage", Application.loadedLevelName);
        // Going to the next level from level 1 saves level 2 as the current level and opens the
        // Garage scene.
        Assert.Equal(2, Main.Sington().GetUserData().nowlevel);
    }

    /// <summary>
    /// The free-mode timeline runs as follows: the banner is shown at 0.5 s, the tip at 1.5 s, and
    /// by 4.5 s the tip is gone and the countdown reads 3. The controls return by 7.5 s. After
    /// that, running out of time gives the result screen rather than Fail.
    /// </summary>
    [Fact]
    public void FreeModeShowsTipCountsDownShowsControlsThenResult()
    {
        Begin(free: true);
        Host.Run(0.5f);
        Assert.False(Shown("ControlUI"));
        Assert.True(Shown("FreeMOde"));
        Host.Run(1);
        Assert.True(Shown("FreeModeTip"));
        Host.Run(3);
        Assert.False(Shown("FreeModeTip"));
        Assert.Equal("3", Text("CountText"));
        Host.Run(3);
        Assert.True(Shown("ControlUI"));
        Assert.False(Shown("StartTimeAnim"));
        Rule.AddCash(40);
        Host.Run(1.1f);
        Rule.time = 0.01f;
        Host.Run(3.5f);
        Assert.True(Shown("Result"));
        Assert.Equal("x1", Text("FreeModeGoodCount"));
        Assert.Equal("40", Text("FreeModeGoodBonus"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void HudShowsClockSpeedInfoControlSchemeBoostAndSigns()
    {
        Begin(beforeFirstFrame: () => PlayerPrefs.SetInt("CtrlType", 1));
        // Stopping the countdown keeps 75.5 s on the clock, which reads as 01:15:500 (1 min, 15 s,
        // 500 ms).
        Rule.decreaseTime = false;
        Rule.time = 75.5f;
        Bike.GetRigid.velocity = new Vector3(0, 0, 10);
        Host.Frame();
        Assert.Equal("01:15:500", Text("GameTime"));
        // At 10 m/s the HUD shows 72, twice the 36 that the rider animator receives for the same
        // velocity.
        Assert.Equal("72KM/H", Text("Speed"));
        Assert.True(Shown("CtrlJoystick"));
        Assert.False(Shown("CtrlButtons"));
        Rule.uiCtrl.ShowInfo("Go!");
        Assert.Equal("Go!", Text("InfoText"));
        // A boost holds the Boost button for about three seconds: it is pressed at once and
        // released by 3.1 s.
        Rule.uiCtrl.Boost();
        Assert.True(CrossPlatformInputManager.GetButton("Boost"));
        Host.Run(3.1f);
        Assert.False(CrossPlatformInputManager.GetButton("Boost"));
        Rule.uiCtrl.ShowWrongDirection();
        Assert.True(Shown("WrongDirection"));
        // Opening and then hiding the fail panel must leave it hidden.
        Rule.uiCtrl.OpenFail();
        Rule.uiCtrl.HideFail();
        Assert.False(Shown("Fail"));
    }

    [Fact]
    public void SpeedLinesAboveTwoHundredAndThroughABoost()
    {
        Begin();
        // 60 m/s along z is well past the speed-line threshold, and a standstill turns the lines
        // off within one frame.
        Bike.GetRigid.velocity = new Vector3(0, 0, 60);
        Host.Frame();
        Assert.True(Rule.speedLine.isPlaying && Shown("SpeedLine"));
        Bike.GetRigid.velocity = Vector3.zero;
        Host.Frame();
        Assert.False(Rule.speedLine.isPlaying || Shown("SpeedLine"));
        // A boost shows the lines on its own for between 0.5 s and 1.1 s, even at zero speed.
        Rule.AddN2O(1);
        Host.Run(0.5f);
        Assert.True(Shown("SpeedLine"));
        Host.Run(0.6f);
        Assert.False(Shown("SpeedLine"));
    }

    [Fact]
    public void CoinsShowTheBalanceSeparatedAndTheShopTurnsTheAddButtonOff()
    {
        Begin(money: 1234567);
        Assert.Equal("1,234,567", Text("CoinsText"));
        Main.Sington().GetUserData().money = 5000;
        // The balance text is refreshed from user data while running, not only at start.
        Host.Run(0.5f);
        Assert.Equal("5,000", Text("CoinsText"));
        Assert.True(Find("AddButton").GetComponent<UnityEngine.UI.Button>().enabled);
        Find("Coins").GetComponent<Coins>().OnShop();
        Host.Run(2.1f);
        Assert.Equal("Shop", Application.loadedLevelName);
        Coins shopCoins = Find("Coins").GetComponent<Coins>();
        // In the Shop scene, both the add button and its image are disabled, the background
        // switches to the disabled sprite, and the balance carries over.
        Assert.False(shopCoins.addButton.enabled || shopCoins.addButtonImage.enabled);
        Assert.Same(shopCoins.disableAddButtonSprite, shopCoins.bg.sprite);
        Assert.Equal("5,000", Text("CoinsText"));
    }

    [Fact]
    public void ColorDoorCyclesRedGreenYellowAtHalfBrightness()
    {
        Begin();
        Material door = Find("ColorDoor").GetComponent<Renderer>().material;
        // Each check falls just before a colour's 0.3 s tween ends.
        Host.Run(0.26f);
        // The stub's Color * float also halves alpha, but only r, g and b are compared, each
        // within 0.1. Ending on red again proves the cycle wraps.
        foreach (Color expected in new[] { Color.red * .5f, Color.green * .5f, Color.yellow * .5f, Color.red * .5f })
        {
            Assert.True(new[] { door.color.r - expected.r, door.color.g - expected.g, door.color.b - expected.b }.All(d => Math.Abs(d) < 0.1f), door.color.ToString());
            Host.Run(0.3f);
        }
    }

    [Fact]
    public void BallStartsAtTenAlongX()
    {
        Begin();
        Rigidbody ball = Find("Ball").GetComponent<Rigidbody>();
        // The ball is launched with exactly this velocity by the first checked frame, before any
        // physics step changes it.
        Assert.Equal(new Vector3(10, 0, 0), ball.velocity);
        Host.Run(1);
        Assert.InRange(ball.transform.position.x, 10.3f, 10.5f);
    }

    [Fact]
    public void HelicopterPowersUpFliesTiltsAndLands()
    {
        Begin();
        Helicopter helicopter = Find("Helicopter").GetComponent<Helicopter>();
        Transform airscrew = Find("Airscrew").transform;
        AudioSource sound = helicopter.GetComponent<AudioSource>();
        // Holding LeftVertical negative builds power. Per RuleTests, take-off happens between 9.5
        // s and 10.1 s.
        CrossPlatformInputManager.SetAxisNegative("LeftVertical");
        Host.Run(10.1f);
        Assert.Equal(Helicopter.HelicoperState.Fly, helicopter.state);
        Assert.False(helicopter.rigibody.useGravity);
        Assert.Equal(1, sound.volume);
        float before = airscrew.localEulerAngles.z;
        Host.Frame();
        // At full power the rotor turns about 40 degrees per frame. Repeat keeps the difference
        // positive when the angle wraps past 360.
        Assert.InRange(Mathf.Repeat(airscrew.localEulerAngles.z - before, 360), 39, 41);
        Host.Run(1);
        // With no steering input, the body levels out, with up nearly +y, while the speed stays
        // within maxSpeed plus a small tolerance.
        Assert.True(helicopter.transform.up.y > 0.99999f);
        Assert.True(helicopter.transform.position.y > 5);
        Assert.True(helicopter.rigibody.velocity.magnitude <= helicopter.maxSpeed + 1e-3f);
        Assert.NotEqual(0, helicopter.body.localPosition.y);
        // Steering right rolls the body below −5 degrees and drives the velocity positive along x
        // within half a second.
        CrossPlatformInputManager.SetAxisPositive("Horizontal");
        Host.Run(0.5f);
        Assert.True(helicopter.bodyAngle.z < -5);
        Assert.True(helicopter.rigibody.velocity.x > 1);
        CrossPlatformInputManager.SetAxisZero("Horizontal");
        CrossPlatformInputManager.SetAxisPositive("LeftVertical");
        Host.Run(3);
        Assert.Equal(Helicopter.HelicoperState.Land, helicopter.state);
        Assert.True(helicopter.rigibody.useGravity);
        // A time scale of 0 from TimeManager silences the rotor sound on the next frame.
        TimeManager.scale = 0;
        Host.Frame();
        Assert.Equal(0, sound.volume);
    }

    [Fact]
    public void CarSoundRisesWithSpeedUnderThrottleAndIdlesWhenReleased()
    {
        Begin();
        AudioSource[] sources = Resources.FindObjectsOfTypeAll<AudioSource>().Where(s => s.gameObject.name == "Car").ToArray();
        // The two Car sources are told apart by position only, so the order FindObjectsOfTypeAll
        // returns must put idle first.
        AudioSource idle = sources[0], running = sources[1];
        CrossPlatformInputManager.SetAxisPositive("Vertical");
        Host.Run(2);
        // After 2 s of throttle, the idle sound is muted and the running sound plays at full
        // volume with a pitch of 0.6. Releasing reverses this within 1.1 s.
        Assert.Equal((0f, 1f, 0.6f), (idle.volume, running.volume, running.pitch));
        CrossPlatformInputManager.SetAxisZero("Vertical");
        Host.Run(1.1f);
        Assert.Equal((1f, 0f, 0f), (idle.volume, running.volume, running.pitch));
        TimeManager.scale = 0;
        Host.Frame();
        Assert.Equal(0, idle.volume);
    }

    [Fact]
    public void RiderPosesFromSpeedStartsTheEngineAndHandsControlBack()
    {
        Begin();
        MotorDriverAnimator rider = Bike.GetComponent<MotorDriverAnimator>();
        // At rest the rider starts in the Reversing pose.
        Assert.True(rider.driver.GetBool("Reversing"));
        Bike.GetRigid.velocity = new Vector3(0, 0, 10);
        Host.Frame();
        Assert.True(rider.driver.GetBool("Driving"));
        // 10 m/s × 3.6 = 36 km/h is the value fed to the Speed parameter.
        Assert.Equal(36, rider.driver.floats["Speed"], 2);
        Bike.GetRigid.velocity = new Vector3(0, 0, -2);
        CrossPlatformInputManager.SetAxisNegative("Vertical");
        Host.Run(0.2f);
        Assert.True(rider.driver.GetBool("Reversing"));
        Assert.True(rider.driver.floats["Speed"] < 0);
        Assert.NotEqual(0.5f, rider.leftFootCurrentTfPosition);
        CrossPlatformInputManager.SetAxisZero("Vertical");
        rider.StopEngine();
        Assert.True(rider.driver.GetBool("Idle"));
        // Setting controlByOther before StartEngine checks that the engine start hands control
        // back within 4.1 s, loops the engine sound and sets camera index 1.
        Bike.controlByOther = true;
        rider.StartEngine();
        Assert.False(rider.driver.GetBool("Idle"));
        Host.Run(4.1f);
        Assert.False(Bike.controlByOther);
        Assert.True(Bike.engineAudio.loop && Bike.engineAudio.isPlaying);
        Assert.Equal(1, Rule.nowCameraIndex);
        rider.SetPassagerIkControlWeight(0.7f);
        Assert.All(rider.passagerAnimatorIKControl.iKConfigures, ik => Assert.Equal(0.7f, ik.weight));
        rider.GetWheelSkids();
        // Skids are gathered on request, one for each of the two wheels.
        Assert.Equal(2, rider.wheelSkids.Count);
        rider.ToggleWheelSkidAnyway(true);
        Assert.True(Bike.skidAnyWay);
    }

    [Fact]
    public void ThrottlePushesItsAxisByGearAndZeroesOnRelease()
    {
        Begin();
        ThrottleCtrl1 throttle = Find("Throttle").GetComponent<ThrottleCtrl1>();
        throttle.OnThrottleDown();
        Assert.Equal(1, CrossPlatformInputManager.GetAxis("Vertical"));
        throttle.OnThrottleUp();
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Vertical"));
        // With the gear toggle off, the throttle reverses and pushes the axis to −1.
        throttle.gears.isOn = false;
        throttle.OnThrottleDown();
        Assert.Equal(-1, CrossPlatformInputManager.GetAxis("Vertical"));
        // With canUse false, a press leaves the axis at zero whatever the gear.
        throttle.canUse = false;
        throttle.OnThrottleDown();
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Vertical"));
    }

    /// <summary>
    /// The image follows the button's choosed flag on every frame: it is shown only while nothing
    /// is chosen.
    /// </summary>
    [Fact]
    public void FirstPurchaseImageShowsOnlyWhileNotChosen()
    {
        Begin();
        firstpurchasechck check = Find("FirstPurchase").GetComponent<firstpurchasechck>();
        check.button.choosed = true;
        Host.Frame();
        Assert.False(check.showGif.enabled);
        check.button.choosed = false;
        Host.Frame();
        Assert.True(check.showGif.enabled);
    }
}

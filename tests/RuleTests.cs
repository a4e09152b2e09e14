/*
 * Checks the edge rules the jobs in JobTests rest on: when time-out offers Save Me, how star pay
 * counts only new stars, what happens on the last level, when AddTime ignores input, when missing
 * control blocks the camera and pause, and the helicopter's take-off and landing limits. The tests
 * start a scene with Begin and drive it with Host.Run or Host.Frame, except the number-format
 * theory, which calls Coins.ToSeparatedNumber directly.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    /// <summary>
    /// Either 4000 coins without an ad or an ad without coins is enough. The game then stays at
    /// normal speed with the Save Me panel instead of Fail.
    /// </summary>
    [Theory]
    [InlineData(4000, false)]
    [InlineData(0, true)]
    public void TimeOutOffersSaveMeWhenMoneyOrAnAdAllows(int money, bool adReady)
    {
        Begin(money: money);
        Rule.savemePanel.hasad = adReady;
        Rule.time = 0.01f;
        Host.Run(2);
        Assert.True(Shown("SavemePanel"));
        Assert.False(Shown("Fail"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EditorLevelClockCountsUp()
    {
        // The flag must be set before the first frame so that the clock counts up from the start.
        Begin(beforeFirstFrame: () => Rule.EditorLevel = true);
        Host.Run(1);
        Assert.InRange(Rule.time, 2, 2.1f);
    }

    /// <summary>
    /// One star was already saved, so reaching three stars with 300 pays for two new stars, 2 × 100
    /// = 200, and StarCount shows x2.
    /// </summary>
    [Fact]
    public void WinPaysOnlyNewStarsAndShowsTheCupForThree()
    {
        Begin();
        Main.Sington().GetNowLevelData(1).nowStars = 1;
        Rule.nowScore = 300;
        NotificationCenter.DefaultCenter.PostNotification(null, "MissionComplete");
        Host.Run(2.1f);
        Assert.Equal("x2", Text("StarCount"));
        Assert.Equal("200", Text("StarBonus"));
        Assert.Equal(200, Main.Sington().GetUserData().money);
        Assert.Equal(3, Main.Sington().GetNowLevelData(1).nowStars);
        Host.Run(2.2f);
        Assert.True(Shown("CupRoot"));
        Assert.False(Shown("StarRoot"));
        Assert.True(Rule.uiCtrl.GetComponent<UIParticlesManage>().congratulationParticle.isPlaying);
    }

    /// <summary>
    /// Level 3 is the last, so there is no level 4 to unlock. Only the 30 cash is paid, and the
    /// rate prompt still appears.
    /// </summary>
    [Fact]
    public void LastLevelWinPaysWithoutUnlocking()
    {
        Begin(level: 3);
        Rule.AddCash(30);
        Host.Run(1.1f);
        NotificationCenter.DefaultCenter.PostNotification(null, "MissionComplete");
        Host.Run(4.3f);
        Assert.Equal(30, Main.Sington().GetUserData().money);
        Assert.Null(Main.Sington().GetNowLevelData(4));
        Assert.True(Shown("RateOver"));
    }

    /// <summary>
    /// The frame takes the clock from 0.01 to −0.01, which stops it. The −5 is then ignored, and +5
    /// gives 4.99. With the clock above zero, −100 is accepted: 4.99 − 100 = −95.01. The clock
    /// stays still during each run.
    /// </summary>
    [Fact]
    public void AddTimeDropsNegativeAmountsOnceTheClockIsOut()
    {
        Begin();
        Rule.time = 0.01f;
        Host.Frame();
        Rule.AddTime(-5);
        Host.Run(1.1f);
        Assert.Equal(-0.01f, Rule.time, 3);
        Rule.AddTime(5);
        Host.Run(1.1f);
        Assert.Equal(4.99f, Rule.time, 3);
        Rule.AddTime(-100);
        Host.Run(1.1f);
        Assert.Equal(-95.01f, Rule.time, 3);
    }

    /// <summary>
    /// Without control, both requests do nothing: camera index 0, normal time and no pause panel.
    /// </summary>
    [Fact]
    public void CameraAndPauseAreRefusedWithoutControl()
    {
        Begin();
        Bike.canControl = false;
        Rule.CameraNextChange();
        Rule.ShowPause();
        Assert.Equal(0, Rule.nowCameraIndex);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Pause"));
    }

    /// <summary>
    /// Leaving the last level goes back to the cover screen and keeps 3 as the saved level.
    /// </summary>
    [Fact]
    public void NextLevelAfterTheLastGoesToCover()
    {
        Begin(level: 3);
        Rule.OnNextLevel();
        Assert.Equal("Cover", Application.loadedLevelName);
        Assert.Equal(3, Main.Sington().GetUserData().nowlevel);
    }

    /// <summary>
    /// Only the whole part is grouped in threes; digits after the point stay as they are.
    /// </summary>
    [Theory]
    [InlineData("1234567", "1,234,567")]
    [InlineData("1234567.891", "1,234,567.891")]
    public void SeparatedNumbersGroupOnlyLeftOfThePoint(string number, string separated)
    {
        Assert.Equal(separated, Coins.ToSeparatedNumber(number));
    }

    /// <summary>
    /// Raising power is not enough at 9.5 s but is by 10.1 s. Lowering at x = 1000 has no ground
    /// below, so the helicopter stays in flight.
    /// </summary>
    [Fact]
    public void HelicopterTakesOffOnlyAtFullPowerAndLandsOnlyOverGround()
    {
        Begin();
        Helicopter helicopter = Find("Helicopter").GetComponent<Helicopter>();
        CrossPlatformInputManager.SetAxisNegative("LeftVertical");
        Host.Run(9.5f);
        Assert.Equal(Helicopter.HelicoperState.Land, helicopter.state);
        Host.Run(0.6f);
        Assert.Equal(Helicopter.HelicoperState.Fly, helicopter.state);
        helicopter.transform.position = new Vector3(1000, 0.5f, 0);
        CrossPlatformInputManager.SetAxisPositive("LeftVertical");
        Host.Run(1);
        Assert.Equal(Helicopter.HelicoperState.Fly, helicopter.state);
    }
}

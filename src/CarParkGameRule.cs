/*
 * Runs one driving level. Start loads the level prefab and the player's vehicle from Resources,
 * sets the clock from the level data and restores the saved camera; Update then counts the clock
 * down until a time-out fails the run. Notifications end the run in two ways: MissionComplete
 * leads, after delays, to the star and cash award screen, while OutSide crashes the vehicle and
 * goes through the revive check to the fail screen. isFail and iswin are shared state, so only the
 * first ending takes effect. Pickups call AddScore, AddCash and AddTime, and their totals feed the
 * win and free-mode result screens.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine.UI;
using eeGames.Widget;

public class CarParkGameRule : MonoBehaviour
{
    public SmoothFollow followCamera;
    public GameObject player;
    // 这是当前的汽车控制器。脚本获取这台汽车对象上的控制器
    public RMCRealisticMotorcycleController userCar;
    public CarMachineCon carMachineCon;

    public string[] cameraList = new string[]{
        "Camera_First",
        "Camera_3",
        "Camera_2",
        "Camera_Top",
        "CInemania",
        "Left",
        "Right"
    };

    public CarParkUICtrl uiCtrl;

    public int nowCameraIndex;

    /// <summary>
    /// Seconds left on the clock. Start replaces this with the level's Time value; in editor levels
    /// it starts at 1 and counts up.
    /// </summary>
    public float time = 100;
    public bool decreaseTime = true;

    /// <summary>
    /// Copy of the starting time, set in Start and not changed afterwards in this class.
    /// </summary>
    public float MaxTime;
    string cameraIndexStr = "CameraIndex";
    public bool isFail;
    public bool iswin;
    /// <summary>
    /// Guards ShowWinUI so the award screen runs once, even if it is scheduled again.
    /// </summary>
    private bool ShowWinUIFlag = true;

    //关卡编辑相关的内容
    [Header("--------------")]
    public bool EditorLevel = false;
    public RoadCreator levelCreator;
    public GameDataEditor.GDELevelDataData currentLevelData;

    /// <summary>
    /// Reads the current level number from the user data on each access; ShowWinUI uses it
    /// interchangeably with nowlevel.
    /// </summary>
    public int level
    {
        get
        {
            return Main.Sington().GetUserData().nowlevel;
        }
    }

    /// <summary>
    /// Set in Awake to the latest instance; CarParkUICtrl reads userCar through it every frame.
    /// </summary>
    public static CarParkGameRule instanse;

    public int checkPointRewardMulti = 500;

    public bool isFreeMode = false;

    /// <summary>
    /// Score thresholds for one, two and three stars. InitStarUI fills them from the level's g1st,
    /// g2st and g3st, and ShowWinUI compares them with nowScore.
    /// </summary>
    private float s1Time;
    private float s2Time;
    private float s3Time;

    public CanvasGroup startBlackPanel;

    public StartTimeAnim startTimeAnim;

    private void Awake()
    {
        instanse = this;
        startBlackPanel.gameObject.SetActive(true);
        // The black cover stays fully opaque for one second. StartBlack then fades it out over one
        // second and deactivates it.
        Invoke("StartBlack", 1);
    }
    public void StartBlack()
    {
        startBlackPanel.DOFade(0, 1).OnComplete(()=> {
            startBlackPanel.gameObject.SetActive(false);
        });
    }

    public SavemePanel savemePanel;
    public Transform currentCarPosition;

    public int completeCheckPointNumber;

    public void ShowADs()
    {
        // Level 1 in normal mode gets the house interstitial; every other case, free mode
        // included, gets the other interstitial type.
        if (Main.Sington().GetUserData().nowlevel == 1 && !ModeInfo.GetSington().IsInFreeMode())
            ZallalinSDK.Instance().ShowInterstitialAds(ZallalinSDK.InterstitialAdsType.InterstitialHouseAd);
        else
            ZallalinSDK.Instance().ShowInterstitialAds(ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
    }



    // Use this for initialization
    void Start()
    {
        ZallalinSDK.Instance().ShowInterstitialAds(ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
        // Registers for the two notifications by name; the handler methods MissionComplete and
        // OutSide below carry the same names.
        NotificationCenter.DefaultCenter.AddObserver(this, "MissionComplete");
        NotificationCenter.DefaultCenter.AddObserver(this, "OutSide");

        // The level data must be read before the branch, because both non-editor paths take the
        // clock value from it.
        currentLevelData = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel);

        if (!EditorLevel)
        {
            // Free mode hides the driving controls first. They come back only after
            // ShowFreeModeTip runs one second later, its three-second tip ends, and the start
            // countdown in ShowStartAnim finishes.
            if (ModeInfo.GetSington().IsInFreeMode())
            {
                UITween.HideTween("ControlUI");
                levelCreator = (Instantiate(Resources.Load("Level/Level" + Main.Sington().GetUserData().nowlevel)) as GameObject).GetComponent<RoadCreator>();
                UITween.ShowTween("FreeMOde");

                time = currentLevelData.Time;
                MaxTime = time;
                Invoke("ShowFreeModeTip", 1);
                DOVirtual.DelayedCall(0.1f, ()=> { startTimeAnim.init(); });
            }
            else
            {
                levelCreator = (Instantiate(Resources.Load("Level/Level" + Main.Sington().GetUserData().nowlevel)) as GameObject).GetComponent<RoadCreator>();
                time = currentLevelData.Time;
                MaxTime = time;
            }
        }
        else
        {
            // Editor levels reuse the RoadCreator already in the scene and start the clock at 1.
            // Update counts it up, so the clock alone never reaches zero there.
            time = 1;
            levelCreator = FindObjectOfType<RoadCreator>();
        }
        // The vehicle prefab is chosen by the saved nowcar name. The camera setup below needs
        // userCar, so it must run after this.
        GameObject car = Instantiate(Resources.Load("Bus/" + Main.Sington().GetUserData().nowcar)) as GameObject;

        userCar = car.GetComponent<RMCRealisticMotorcycleController>();
        Debug.Log("start cancontrol " + userCar.canControl);

        carMachineCon = car.GetComponent<CarMachineCon>();
        // On the first run the saved camera index falls back to the inspector value; any stored
        // index must be within cameraList.
        nowCameraIndex = PlayerPrefs.GetInt(cameraIndexStr, nowCameraIndex);
        SetCameraIndex();
        // Music starts one second in, and PlayMusic picks the playlist by mode.
        Invoke("PlayMusic", 1);
        InitStarUI();
    }
    public void ShowFreeModeTip()
    {
        FreeModeTip.ShowAllThisName();

        DOVirtual.DelayedCall(3, () => {
            FreeModeTip.HideAllThisName();
            ShowStartAnim();
        });
    }
    public void ShowStartAnim()
    {
        startTimeAnim.PlayAnim(3, () => {
            UITween.ShowTween("ControlUI");
        });
    }

    public void InitStarUI()
    {
        s1Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g1st;
        s2Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g2st;
        s3Time = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).g3st;

        uiCtrl.scoreVSUIPanel.playerItem.SetStartPosition(s1Time, s2Time, s3Time);
    }

    public void ToggleCar(bool flag)
    {
        if (userCar != null)
        {
            userCar.gameObject.SetActive(flag);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // There are three clock rules. Normal play counts down while time is positive and the
        // level is not won. Play with isFreeMode set counts down whenever decreaseTime is set,
        // even past zero. Editor levels count up.
        if (!EditorLevel)
        {
            if (!isFreeMode)
            {
                if (decreaseTime && time > 0 && !iswin)
                {
                    time -= Time.deltaTime;
                }
            }
            else
            {
                if (decreaseTime)
                {
                    time -= Time.deltaTime;
                }
            }
        }
        else
        {
            time += Time.deltaTime;
        }
        // Fires once: setting isFail blocks this check and any later crash or finish.
        if (time <= 0 && !isFail && !iswin)
        {
            isFail = true;
            uiCtrl.ShowInfo("Time Out!");
            MasterAudio.PlaySound("TimeOut");

            ShowFailWithDelay(1);

        }
        CheckSpeedLine();

    }

    void OutSide(NotificationCenter.Notification note)
    {
        // A crash after a win is ignored, as the time-out is.
        if (!isFail && !iswin)
        {
            // The camera switch must happen before canControl is cleared, because CameraNextChange
            // returns early when the vehicle can't be controlled. It moves a first-person view out
            // to the next camera in the list.
            if (cameraList[nowCameraIndex] == "Camera_First")
            {
                CameraNextChange();
            }
            userCar.canControl = false;
            isFail = true;
            userCar.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, 5, 0);
            userCar.GetComponent<Rigidbody>().useGravity = false;
            ShowOutSideOver();
        }

    }

    void ShowOutSideOver()
    {
        // Halves the time scale while the crash message shows; in normal mode the fail path later
        // sets it to 0.
        TimeManager.scale = .5f;

        uiCtrl.ShowInfo("Your vehicle crashed!");
        MasterAudio.PlaySound("TimeOut");

        ShowFailWithDelay(2);
    }
    public void ShowFail1()
    {
        // In free mode there is no fail screen: a time-out or crash goes to OnResult, the same
        // path that shows the cash result.
        if (!ModeInfo.GetSington().IsInFreeMode())
        {
            MasterAudio.StopAllPlaylists();
            TimeManager.scale = 0;
            ShowADs();
            NotificationCenter.DefaultCenter.PostNotification(this, "HideControlButtons");
            // The fail panel opens 0.1 s later, after the control buttons have been hidden.
            DOVirtual.DelayedCall(.1f, uiCtrl.OpenFail);

            userCar.canControl = false;

        }
        else
        {
            OnResult();
        }
    }

    void ShowFailWithDelay(float delay = 2)
    {

        ZallalinSDK.Instance().HideBannerAd();

        //买一次复活的钱
        if (Main.Sington().GetUserData().money >= 4000 || savemePanel.hasad)
        {
            // With at least 4000 money or an ad available, the revive panel replaces the fail
            // screen and the delay is not used. Otherwise the fail screen follows after delay
            // seconds.
            savemePanel.ShowPanel();
        }
        else
        {
            DOVirtual.DelayedCall(delay, ShowFail);
        }




    }

    void ShowFail()
    {
        ShowFail1();
    }

    void MissionComplete(NotificationCenter.Notification note)
    {
        // A finish reached after a time-out or a crash is ignored: the run has already failed.
        if (isFail)
        {
            return;
        }
        // iswin stops the normal-mode countdown and makes a later crash or time-out be ignored.
        iswin = true;
        MissionCompleteWithDelay();
    }

    void MissionCompleteWithDelay()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "HideControlButtons");

        userCar.canControl = false;
        Debug.Log("cancontrolfalse");

        MasterAudio.StopAllPlaylists();
        MasterAudio.PlaySound("LevelComplete");

        // The award screen opens two seconds after the finish sound.
        DOVirtual.DelayedCall(2, ShowWinUI);
    }

    void ShowWinUI()
    {
        if (!ShowWinUIFlag)
        {
            return;
        }

        ZallalinSDK.Instance().HideBannerAd();

        ShowWinUIFlag = false;
        ShowADs();
        TimeManager.scale = 0;
        uiCtrl.OpenWin();

        UITween.SetTweenHide("Star1");
        UITween.SetTweenHide("Star2");
        UITween.SetTweenHide("Star3");

        // stars counts the stars earned, from 0 to 3. Each star reached adds 0.3 seconds before the
        // closing buttons appear.
        int stars = 0;

        float delayTime = 1.0f;

        // Each threshold is checked on its own. For example, with thresholds 100, 200 and 300 and
        // nowScore 250, Star1 and Star2 show, stars is 2 and delayTime ends at 1.6.
        if (nowScore >= s1Time)
        {
            delayTime += .3f;
            UITween.ShowTween("Star1");
            stars++;
        }
        if (nowScore >= s2Time)
        {
            UITween.ShowTween("Star2");
            delayTime += .3f;
            stars++;
        }
        if (nowScore >= s3Time)
        {
            UITween.ShowTween("Star3");
            delayTime += .3f;
            stars++;
        }
        int starBouns = 0;
        int newStarNumber = 0;
        // With all three stars, the cup animation plays once the stars have shown, and the closing
        // buttons wait 0.5 s more.
        if (stars == 3)
        {
            DOVirtual.DelayedCall(delayTime, () =>
            {
                PlayGetCupAnim();
            }); 
            delayTime += .5f;
        }

        // Only stars above the level's stored best pay out. With 1 stored, 3 earned and a level
        // money of 50, newStarNumber is 2, starBouns is 100 and the stored count becomes 3. A
        // replay that earns the same number of stars or fewer pays no star bonus.
        if (stars > Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars)
        {
            newStarNumber = stars - Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars;
            starBouns = (stars - Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars) * Main.Sington().GetNowLevelData(level).money;
            Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel).nowStars = stars;
        }
        // Unlocks the next level on every win, when there is one: the last level has no next.
        GameDataEditor.GDELevelDataData nextLevelData = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel + 1);
        if (nextLevelData != null)
        {
            nextLevelData.isunlcok = true;
        }

        // Passes the new-star figures, plus the pickup count, the latest pickup value and the cash
        // total, to the win panel.
        uiCtrl.SetWinInfo("x" + newStarNumber, "x" + Main.Sington().GetNowLevelData(level).money, starBouns, "x" + cashNumber.ToString(), "x" + cashRate.ToString(), nowCash);

        // Both the new-star bonus and the cash collected during the run are added to the player's
        // money.
        Main.Sington().GetUserData().money += starBouns + nowCash;

        DOVirtual.DelayedCall(delayTime, () =>
        {
            UITween.ShowTween("winOver");
        });
        // RateOver stays hidden until the rating handler calls showWinButtons, which is scheduled
        // 0.5 s after winOver appears.
        UITween.SetTweenHide("RateOver");
        DOVirtual.DelayedCall(delayTime + .5f, () =>
        {
            WelbeVel.Rateme.RatemeLevelHandler.GetInstance().CompleteLevel(level.ToString(), showWinButtons);
        });


    }
    void showWinButtons()
    {
        UITween.ShowTween("RateOver");
        FreeModeTipManage.single.CheckPopWindowTip();
    }

    public void CameraNextChange()
    {
        if (!userCar.canControl)
        {
            return;
        }
        nowCameraIndex++;
        // Wraps to the first camera: with seven names, index 6 goes to 7 and then back to 0.
        if (nowCameraIndex == cameraList.Length)
        {
            nowCameraIndex = 0;
        }
        SetCameraIndex();

    }

    public void SetCameraIndex()
    {
        // Saves the choice, so the next level opens on the same camera.
        PlayerPrefs.SetInt(cameraIndexStr, nowCameraIndex);
        // The first-person view follows the vehicle's FirstCamera and takes target data from the
        // vehicle's override component; other views follow the vehicle transform.
        if (cameraList[nowCameraIndex] == "Camera_First")
        {
            userCar.GetComponent<PartyBus>().SetFirstState(true);
            followCamera.target = userCar.GetComponent<PartyBus>().FirstCamera.transform;
            userCar.GetComponent<OverrideLanvozaCamera>().OverrideTargetData(followCamera);
            followCamera.ChangeCameraByName(cameraList[nowCameraIndex]);
        }
        else
        {
            userCar.GetComponent<PartyBus>().SetFirstState(false);
            followCamera.target = userCar.transform;
        }
        // ChangeCameraByName then sets the follow target again, from a child transform chosen by
        // the camera name.
        ChangeCameraByName(cameraList[nowCameraIndex]);
    }

    public void ShowPause()
    {
        Debug.Log("userCar.canControl:" + userCar.canControl);
        // Pausing is refused while the vehicle can't be controlled, as after a finish or a crash.
        if (!userCar.canControl)
        {
            return;
        }
        TimeManager.scale = 0;
        uiCtrl.OpenPause();
        ZallalinSDK.Instance().HideBannerAd();
		if (userCar != null) {
			// Silences the engine and skid sounds while paused.
			userCar.GetComponent<RMCRealisticMotorcycleController>().engineAudio.volume = 0;
			userCar.GetComponent<RMCRealisticMotorcycleController> ().playSkidAudio (0);
		}
    }
    public void HidePause()
    {
        TimeManager.scale = 1;
        uiCtrl.ClosePause();
        HeyzapAdsManager.Instance().ShowBannerAd();
    }

    public void OnFreeModeCheckPointEnter()
    {
    }

    public void ShowExit()
    {
    }
    public void HideExit()
    {
    }

    void PlayMusic()
    {
        if (!ModeInfo.GetSington().IsInFreeMode())
        {
            MasterAudio.StartPlaylist("Ingame");
        }
        else
        {
            MasterAudio.StartPlaylist("FreeMode");
        }
    }

    static void PlayMusicByPlaylistName(string MusicName)
    {
        MasterAudio.StartPlaylist(MusicName);
    }

    public void OnMenu()
    {
        // Each scene change sets the scale back to 1, since the pause, win, fail and result
        // screens set it to 0.
        TimeManager.scale = 1;
        Loading.LoadScene("Cover");
    }

    public void OnLevelSelect()
    {
        TimeManager.scale = 1;
        Loading.LoadScene("Garage");
    }

    public void OnReset()
    {
        TimeManager.scale = 1;
        Loading.LoadScene(Application.loadedLevelName);
    }
    public void OnNextLevel()
    {
        // Past the last level (no next data) the player returns to the cover scene; otherwise
        // nowlevel advances and the garage opens.
        GameDataEditor.GDELevelDataData nextLevelData = Main.Sington().GetNowLevelData(Main.Sington().GetUserData().nowlevel + 1);
        if (nextLevelData == null)
        {
            Loading.LoadScene("Cover");
        }
        else
        {
            Main.Sington().GetUserData().nowlevel = Main.Sington().GetUserData().nowlevel + 1;
            Loading.LoadScene("Garage");
        }
    }


    public void ChangeCameraByName(string targetCameraName, bool ignoreTimedeltaTime = false)
    {
        // Only the name "Camera2" uses the CameraTarget2 child; every other name uses
        // CameraTarget. ignoreTimedeltaTime forces an immediate camera update.
        if (targetCameraName == "Camera2")
        {
            followCamera.target = userCar.transform.FindChild("CameraTarget2");
        }
        else
        {
            followCamera.target = userCar.transform.FindChild("CameraTarget");
        }
        followCamera.ChangeCameraByName(targetCameraName, true);

        if (ignoreTimedeltaTime)
        {
            followCamera.UpdateCamera(true);
        }
    }

    public int nowScore;
    public int nowCash;

    //金币拿几次
    public int cashNumber;

    public void AddScore(int _addScore)
    {
        // The score is applied only when the pop-up animation ends, so nowScore lags the pickup by
        // the animation time. The star display is then refreshed from the new total.
        uiCtrl.ShowGetScore(_addScore, () => {
            nowScore += _addScore;
            uiCtrl.SetScoreText(nowScore);
            if (uiCtrl.scoreVSUIPanel.playerItem.FreshStarShow(nowScore))
            { 
            }
        });
    }

    //金币倍率
    public int cashRate = 5;
    public void AddCash(int _addCash)
    {
        // cashNumber counts pickups and cashRate keeps the value of the latest one; the win and
        // result screens show these as the count and the rate.
        cashNumber++;
        cashRate = _addCash;
        uiCtrl.ShowGetCash(_addCash, () => {
            nowCash += _addCash;
            uiCtrl.FreshMoney(nowCash);
        });
    }

    public void AddTime(int _addTime)
    {

        uiCtrl.ShowGetTime(_addTime, () =>
        {
            // When time has already run out, a bonus applies only if it lifts time above zero: at
            // -0.5, +5 gives 4.5, while +0 changes nothing. With time left, negative values also
            // apply, so 2 plus -5 gives -3.
            if (time > 0)
            {
                time += _addTime;
            }
            else
            {
                if (time + _addTime > 0)
                {
                    time += _addTime;
                }
            }
        });
	
    }

    public ParticleSystem speedLine;

    /// <summary>
    /// Speed above which the speed lines show, compared with userCar.speed every frame.
    /// </summary>
    float startSpeed = 200f;

    private int scoreRate = 1;

    public bool forcePlay;

    public UITween FreeModeTip;

    public void CheckSpeedLine()
    {
        // While a nitro boost runs, AddN2O controls the speed lines and this check leaves them
        // alone.
        if (forcePlay)
        {
            return;
        }
        if (userCar.speed > startSpeed)
        {
            PlaySpeedLine();
        }
        else
        {
            StopSpeedLine();
        }
    }

    public void PlaySpeedLine()
    {
        // Checking isPlaying avoids restarting the effect every frame.
        if (!speedLine.isPlaying)
        {
            speedLine.gameObject.SetActive(true);
            speedLine.Play();
        }
    }
    public void StopSpeedLine()
    {
        if (speedLine.isPlaying)
        {
            speedLine.Stop();
            speedLine.gameObject.SetActive(false);
        }
    }
    public void AddN2O(float _time)
    {
        userCar.GetComponent<CarMachineCon>().DoBoost(_time);
        // forcePlay is cleared together with the effect after _time seconds; with overlapping
        // boosts, each one clears it when its own delay ends.
        forcePlay = true;
        speedLine.gameObject.SetActive(true);
        speedLine.Play();
        DOVirtual.DelayedCall(_time, () =>
        {
            forcePlay = false;
            speedLine.Stop();
            speedLine.gameObject.SetActive(false);
        });
    }

    public void PlayGetCupAnim()
    {
        uiCtrl.cupRoot.gameObject.SetActive(true);
        // The cup starts 100 times larger and shrinks to normal size in 0.2 s. SetUpdate(true)
        // runs the tween on unscaled time, independent of Unity's time scale.
        uiCtrl.cupRoot.transform.localScale = Vector3.one * 100;
        uiCtrl.cupRoot.transform.DOScale(Vector3.one, 0.2f).SetUpdate(true).OnComplete(()=> {
            MasterAudio.PlaySound("VS");
			uiCtrl.cupRoot.gameObject.SetActive(true);
            uiCtrl.starRoot.gameObject.SetActive(false);
            UIParticlesManage.single.PlayParticle(uiCtrl.cupRoot.transform.position, UIParticlesManage.single.congratulationParticle, transform);
        });
    }

    public void OnResult()
    {
        if (userCar != null)
        {
            userCar.GetComponent<RMCRealisticMotorcycleController>().engineAudio.volume = 0;
            userCar.GetComponent<RMCRealisticMotorcycleController>().playSkidAudio(0);
        }
        // Setting iswin stops the normal-mode countdown and blocks later time-outs and crashes.
        iswin = true;
        ZallalinSDK.Instance().HideBannerAd();
        NotificationCenter.DefaultCenter.PostNotification(this, "HideControlButtons");

        userCar.canControl = false;
        Debug.Log("cancontrolfalse");

        MasterAudio.StopAllPlaylists();
        MasterAudio.PlaySound("LevelComplete");

        DOVirtual.DelayedCall(2, () =>
        {
            ShowResultPanel();
        });
    }

    bool showOnce = true;
    public void ShowResultPanel()
    {
        // showOnce limits the result panel and its interstitial to one showing, even if OnResult
        // fires again.
        if (!showOnce)
        {
            return;
        }
        showOnce = false;


        ZallalinSDK.Instance().ShowInterstitialAds(ZallalinSDK.InterstitialAdsType.InterstitialHeyzapAds);
        TimeManager.scale = 0;
        // The last argument is the text for the panel's total field.
        uiCtrl.ShowResult("x" + cashNumber.ToString(), "x" + cashRate.ToString(), nowCash, cashRate.ToString());
    }
}

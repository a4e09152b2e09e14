/*
 * Builds Unity's scene contents in code. Start resets Host, gives it Build as the scene builder
 * and registers builders for the level prefabs and the motorcycle, writes the saved state, loads
 * "Level" and steps two frames. An object made without a parent starts inactive and is queued in
 * roots. Its fields are wired while it waits, and it is switched on only afterwards: scene objects
 * by Build's final loop, prefab objects by the Activate at the end of their builder. Children keep
 * the active flag they were made with, so a panel made inactive stays hidden until game code shows
 * it.
 */
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: builds the scene "Level" and the prefabs it loads as the scene and prefab
/// files would hold them, and the coin counter of the scene "Shop"; other scenes stay empty. Blank
/// objects stand in for art. The tests build the same scene.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// One level prefab is registered for each number from 1 to this count, as "Level/Level1" to
    /// "Level/Level3".
    /// </summary>
    public const int LevelCount = 3;

    /// <summary>
    /// Starts a new player with this saved state, loads the scene "Level" and runs its first two
    /// frames: the vehicle is loaded in the first frame's Start, and starts itself in the second.
    /// </summary>
    public static void Start(int level = 1, int money = 0, bool free = false, System.Action beforeFirstFrame = null)
    {
        Host.Reset();
        // Build receives a scene name and fills only "Level" and "Shop"; it is set here, with
        // every prefab builder, before LoadLevel below.
        Host.sceneBuilder = Build;
        for (int i = 1; i <= LevelCount; i++)
        {
            // levelName is declared inside the loop so each lambda keeps its own name; capturing i
            // would share the one loop variable, which is 4 once the loop ends, and every prefab
            // would be named "Level4".
            string levelName = "Level" + i;
            // A level prefab is a root with a RoadCreator and nothing to wire, so Activate takes
            // it off roots and switches it on at once, and Build's final loop never sees it.
            Host.RegisterPrefab("Level/" + levelName, () => Activate(Make(levelName, null).AddComponent<RoadCreator>().gameObject));
        }
        Host.RegisterPrefab("Bus/Motorcycle", BuildMotorcycle);
        // The saved state is written before LoadLevel so scene objects read these values when they
        // start; Main.Sington creates the kept Main object and its level table on first use, and
        // ModeInfo sits on that same object.
        Main.Sington().GetUserData().nowlevel = level;
        Main.Sington().GetUserData().money = money;
        ModeInfo.GetSington().freeMode = free;
        Application.LoadLevel("Level");
        // The callback runs after the load but before either frame, so anything it sets, such as
        // the "CtrlType" pref Program writes, is in place when Start runs.
        beforeFirstFrame?.Invoke();
        Host.Frame();
        Host.Frame();
    }

    /// <summary>
    /// Parentless objects not yet switched on: Make adds each new root here and Activate removes
    /// it.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// A new object under parent. Roots are made inactive and activated once the scene is wired,
    /// so their Awake sees every field set.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A root starts inactive so no Awake runs before its fields are set; a child goes to its
        // parent's origin and takes the requested flag, so a child made hidden stays hidden when
        // its root is activated.
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(active);
        }
        return go;
    }

    /// <summary>
    /// Both overloads build the object through Make and return the new component, so callers wire
    /// it with no GetComponent; the Component overload only passes on the parent's transform.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static T Add<T>(string name, Component parent, bool active = true) where T : Component, new()
    {
        return Add<T>(name, parent.transform, active);
    }

    static GameObject Activate(GameObject root)
    {
        // Taking the root off the list first keeps Build's final loop from activating the same
        // object a second time.
        roots.Remove(root);
        root.SetActive(true);
        return root;
    }

    static void Build(string sceneName)
    {
        // In "Shop" the coin counter is a root of its own; in "Level" it is built again under the
        // UI.
        if (sceneName == "Shop")
        {
            BuildCoins(null);
        }
        if (sceneName == "Level")
        {
            BuildLevel();
        }
        // roots is copied to an array because Activate removes each root from the list, and
        // changing a List inside a foreach over it throws. Every root still queued is switched on
        // here, after all wiring; for a scene other than "Level" or "Shop", nothing is built
        // first.
        foreach (GameObject root in roots.ToArray())
        {
            Activate(root);
        }
    }

    static void BuildLevel()
    {
        // rule and ui point at each other, and both links are set while their roots are still
        // inactive.
        CarParkGameRule rule = Add<CarParkGameRule>("GameRule", null);
        CarParkUICtrl ui = BuildUI(rule);
        rule.uiCtrl = ui;
        ui.gameRule = rule;
        // These panels hang under the UI but are stored on the rule, and all start hidden.
        rule.FreeModeTip = Add<UITween>("FreeModeTip", ui, false);
        rule.startBlackPanel = Add<CanvasGroup>("StartBlackPanel", ui, false);
        rule.startTimeAnim = Add<StartTimeAnim>("StartTimeAnim", ui, false);
        rule.startTimeAnim.countText = Add<Text>("CountText", rule.startTimeAnim);
        rule.savemePanel = Add<SavemePanel>("SavemePanel", ui, false);
        rule.speedLine = Add<ParticleSystem>("SpeedLine", ui, false);

        rule.followCamera = Add<SmoothFollow>("FollowCamera", null);
        // Six rows of distance and height for the camera names after entry 0: cameraList[i] takes
        // row i - 1, so cameraList[1] gets distance 6 and height 2, and cameraList[3] gets 0.5 and
        // 12. cameraList[0] gets no view here, and a list of more than seven names would read past
        // the six rows and throw.
        float[,] views = { { 6, 2 }, { 4, 1.5f }, { 0.5f, 12 }, { 10, 4 }, { 3, 1 }, { 3, 1 } };
        for (int i = 1; i < rule.cameraList.Length; i++)
        {
            rule.followCamera.views.Add(new SmoothFollow.CameraView { name = rule.cameraList[i], distance = views[i - 1, 0], height = views[i - 1, 1] });
        }

        Collider ground = Add<Collider>("Ground", null);
        // The ground is a 400 by 400 slab, one unit high, centred half a unit below zero.
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.transform.localScale = new Vector3(400, 1, 400);

        // The helicopter and the car stand 20 units to either side of the origin, each with a
        // gravity-free Rigidbody and its own sound component.
        Helicopter helicopter = Add<Helicopter>("Helicopter", null);
        helicopter.transform.position = new Vector3(20, 0.5f, 0);
        helicopter.gameObject.AddComponent<Rigidbody>().useGravity = false;
        helicopter.gameObject.AddComponent<HelicopterAudioCtrl>().audioClip = new AudioClip { name = "Rotor" };
        helicopter.isCanUse = true;
        // The Airscrew hangs under the body that is stored on the helicopter, not directly under
        // the helicopter.
        helicopter.body = Make("Body", helicopter.transform).transform;
        Add<Airscrew>("Airscrew", helicopter.body);

        VehicleController car = Add<VehicleController>("Car", null);
        car.transform.position = new Vector3(-20, 0, 0);
        car.gameObject.AddComponent<Rigidbody>().useGravity = false;
        AudioCtrl carAudio = car.gameObject.AddComponent<AudioCtrl>();
        carAudio.lowClip = new AudioClip { name = "Idle" };
        carAudio.hightClip = new AudioClip { name = "Running" };

        Renderer door = Add<Renderer>("ColorDoor", null);
        door.gameObject.AddComponent<ColorDoor>();

        Rigidbody ball = Add<Rigidbody>("Ball", null);
        ball.useGravity = false;
        ball.gameObject.AddComponent<Ctrl>();
    }

    static CarParkUICtrl BuildUI(CarParkGameRule rule)
    {
        // Every UI part is a child of this root, so none wakes until Build activates it, and parts
        // made with false stay hidden after that.
        CarParkUICtrl ui = Add<CarParkUICtrl>("UI", null);
        // The tip window starts hidden; CheckPopWindowTip shows it only while the
        // "FreeModeTipShown" pref is still 0, and sets that pref to 1 as it does.
        ui.gameObject.AddComponent<FreeModeTipManage>().tipWindow = Make("FreeModeTipWindow", ui.transform, false);
        UIParticlesManage particles = ui.gameObject.AddComponent<UIParticlesManage>();
        particles.congratulationParticle = Add<ParticleSystem>("CongratulationParticle", ui, false);

        ui.gameTimeText = Add<Text>("GameTime", ui);
        ui.speedText = Add<Text>("Speed", ui);
        ui.nowScoreText = Add<Text>("Score", ui);
        ui.needScoreText = Add<Text>("NeedScore", ui);
        ui.nowMoneyText = Add<Text>("RunCoins", ui);
        ui.goodText = Add<Text>("Goods", ui);
        ui.wrongDirection = Make("WrongDirection", ui.transform, false);
        ui.blackmask = Make("BlackMask", ui.transform, false);
        // The info text sits inside the hidden ShowInfo tween; the Component overload of Add lets
        // the tween itself be the parent.
        ui.infoText = Add<Text>("InfoText", Add<UITween>("ShowInfo", ui, false));

        ui.scoreVSUIPanel = Add<StarToCupAnim>("ScorePanel", ui);
        StarScoreItem playerItem = Add<StarScoreItem>("PlayerItem", ui.scoreVSUIPanel);
        // Exactly three lights, matching the three scores SetStartPosition stores: FreshStarShow
        // reads starScores[i] for each light, so a fourth light would index past them.
        playerItem.starLights = new GameObject[] { Make("StarLight1", playerItem.transform), Make("StarLight2", playerItem.transform), Make("StarLight3", playerItem.transform) };
        ui.scoreVSUIPanel.playerItem = playerItem;

        // Each reward pop is a hidden GetRewardAnim with its text inside it; PlayAnim shows it for
        // animTime seconds, 1 by default.
        ui.getCashAnim = Add<GetRewardAnim>("GetCashAnim", ui, false);
        ui.getCashAnimText = Add<Text>("GetCashText", ui.getCashAnim);
        ui.getScoreAnim = Add<GetRewardAnim>("GetScoreAnim", ui, false);
        ui.getScoreAnimText = Add<Text>("GetScoreText", ui.getScoreAnim);
        ui.getTimeAnim = Add<GetRewardAnim>("GetTimeAnim", ui, false);
        ui.getTimeAnimText = Add<Text>("GetTimeText", ui.getTimeAnim);

        // The control schemes, one shown as the "CtrlType" pref says.
        Transform controls = Add<UITween>("ControlUI", ui).transform;
        ui.controlButtonsRoot = controls;
        // Entry 0 is the button scheme, which carries the throttle below; entry 1 is the joystick.
        ui.ctrls = new GameObject[] { Make("CtrlButtons", controls), Make("CtrlJoystick", controls) };
        ThrottleCtrl1 throttle = Add<ThrottleCtrl1>("Throttle", ui.ctrls[0].transform);
        throttle.Name = "Vertical";
        throttle.gears = Add<Toggle>("Gears", throttle);
        Add<UITween>("FreeMOde", ui, false);

        ui.pause = Add<UITween>("Pause", ui, false).gameObject;
        ui.fail = Add<UITween>("Fail", ui, false).gameObject;
        ui.failInfoText = Add<Text>("FailInfo", ui.fail.transform);

        // The win panel holds three hidden star tweens, the star, time and goods bonus lines, and
        // the hidden free-mode result, all shown only with the panel.
        ui.win = Add<UITween>("win", ui, false).gameObject;
        Transform win = ui.win.transform;
        ui.starRoot = Make("StarRoot", win);
        for (int i = 1; i <= 3; i++)
        {
            Add<UITween>("Star" + i, ui.starRoot.transform, false);
        }
        ui.cupRoot = Make("CupRoot", win, false);
        ui.starCountImage = Add<Image>("StarCountImage", win);
        // One sprite per star count, from one star to three, in that order.
        ui.starSprites = new Sprite[] { new Sprite { name = "OneStar" }, new Sprite { name = "TwoStars" }, new Sprite { name = "ThreeStars" } };
        ui.starCountText = Add<Text>("StarCount", win);
        ui.starRatioText = Add<Text>("StarRatio", win);
        ui.starBonusText = Add<Text>("StarBonus", win);
        ui.timeCountText = Add<Text>("TimeCount", win);
        ui.timeRatioText = Add<Text>("TimeRatio", win);
        ui.timeBonusText = Add<Text>("TimeBonus", win);
        ui.goodCountText = Add<Text>("GoodCount", win);
        ui.goodRatioText = Add<Text>("GoodRatio", win);
        ui.goodBonusText = Add<Text>("GoodBonus", win);
        ui.totalBonus = Add<Text>("TotalBonus", win);
        Add<UITween>("winOver", win, false);
        Add<UITween>("RateOver", win, false);
        ui.result = Make("Result", win, false);
        ui.FreeMode_goodCountText = Add<Text>("FreeModeGoodCount", ui.result.transform);
        ui.FreeMode_goodRatioText = Add<Text>("FreeModeGoodRatio", ui.result.transform);
        ui.FreeMode_goodBonusText = Add<Text>("FreeModeGoodBonus", ui.result.transform);
        ui.FreeModeTotal = Add<Text>("FreeModeTotal", ui.result.transform);

        BuildCoins(ui.transform);
        firstpurchasechck firstPurchase = Add<firstpurchasechck>("FirstPurchase", ui);
        // The button goes on the firstpurchasechck object itself, while its gif image is a child.
        firstPurchase.button = firstPurchase.gameObject.AddComponent<ThreeStateButton>();
        firstPurchase.showGif = Add<Image>("FirstPurchaseGif", firstPurchase);
        return ui;
    }

    static void BuildCoins(Transform parent)
    {
        // With a null parent, as in "Shop", Coins is a root that Build's final loop activates; its
        // background image is on the Coins object and the add button's image on the button.
        Coins coins = Add<Coins>("Coins", parent);
        coins.text = Add<Text>("CoinsText", coins);
        coins.bg = coins.gameObject.AddComponent<Image>();
        coins.addButton = Add<Button>("AddButton", coins);
        coins.addButtonImage = coins.addButton.gameObject.AddComponent<Image>();
        coins.normalSprite = new Sprite { name = "normal" };
        coins.disableAddButtonSprite = new Sprite { name = "disabled" };
    }

    /// <summary>
    /// The prefab "Bus/Motorcycle": the motorcycle with its rider, camera targets and engine sound.
    /// </summary>
    static GameObject BuildMotorcycle()
    {
        // The motorcycle root stays inactive until the Activate on the last line, so every field
        // below is set before its components wake; the object that Activate returns is the
        // prefab's object.
        RMCRealisticMotorcycleController bike = Add<RMCRealisticMotorcycleController>("Motorcycle", null);
        bike.gameObject.AddComponent<Rigidbody>().useGravity = false;
        bike.gameObject.AddComponent<CarMachineCon>();
        bike.engineAudio = Add<AudioSource>("EngineAudio", bike);
        bike.engineAudio.clip = new AudioClip { name = "Engine" };
        PartyBus bus = bike.gameObject.AddComponent<PartyBus>();
        // The first-person camera starts hidden, 1.4 up and 0.2 forward; SetFirstState shows it
        // only in the first-person state.
        bus.FirstCamera = Make("FirstCamera", bike.transform, false);
        bus.FirstCamera.transform.localPosition = new Vector3(0, 1.4f, 0.2f);
        // firstView already exists from OverrideLanvozaCamera's field initializer, named
        // "Camera_First", so only its distance and height are set; OverrideTargetData later puts
        // it into a follow camera's views in place of any view of that name.
        SmoothFollow.CameraView firstView = bike.gameObject.AddComponent<OverrideLanvozaCamera>().firstView;
        firstView.distance = 0.2f;
        firstView.height = 0.4f;
        Make("CameraTarget", bike.transform).transform.localPosition = new Vector3(0, 1, 0);
        Make("CameraTarget2", bike.transform).transform.localPosition = new Vector3(0, 1.5f, 0);
        // The wheels sit 0.7 ahead of and behind the centre, 0.3 up.
        Add<RMCWheelSkidmarks>("FrontWheel", bike).transform.localPosition = new Vector3(0, 0.3f, 0.7f);
        Add<RMCWheelSkidmarks>("RearWheel", bike).transform.localPosition = new Vector3(0, 0.3f, -0.7f);

        MotorDriverAnimator rider = bike.gameObject.AddComponent<MotorDriverAnimator>();
        rider.targetMotorcycle = bike;
        rider.footSplineTfMoveSpeed = 2;
        // Rider and passenger each get an IK control with four targets; the rider's sits on its
        // Animator object.
        rider.driver = Add<Animator>("Rider", bike);
        rider.animatorIKControl = IKs(rider.driver.transform);
        rider.passagerAnimatorIKControl = IKs(Make("Passenger", bike.transform).transform);
        rider.dollDriver = Make("DollDriver", bike.transform, false);
        // Each foot position sits 0.2 to its side at height 0.4, the spot where Spline places the
        // matching foot spline, left at -0.2 and right at 0.2.
        rider.leftFootDrivingPosition = Make("LeftFootDrivingPosition", bike.transform).transform;
        rider.leftFootDrivingPosition.localPosition = new Vector3(-0.2f, 0.4f, 0);
        rider.rightFootDrivingPosition = Make("RightFootDrivingPosition", bike.transform).transform;
        rider.rightFootDrivingPosition.localPosition = new Vector3(0.2f, 0.4f, 0);
        rider.footPositionSpline = new CurvySpline[] { Spline("LeftFootSpline", bike, -0.2f), Spline("RightFootSpline", bike, 0.2f) };
        return Activate(bike.gameObject);
    }

    /// <summary>
    /// Hands first (the rider's code takes entries 0 and 1 for them), then feet.
    /// </summary>
    static AnimatorIKControl IKs(Transform body)
    {
        // Each goal gets a new child target named from the body and the goal, so the rider's first
        // one is "RiderLeftHandTarget". All weights start at 0 until SetIkControlWeight sets them.
        AnimatorIKControl ik = body.gameObject.AddComponent<AnimatorIKControl>();
        foreach (AvatarIKGoal goal in new[] { AvatarIKGoal.LeftHand, AvatarIKGoal.RightHand, AvatarIKGoal.LeftFoot, AvatarIKGoal.RightFoot })
        {
            ik.iKConfigures.Add(new AnimatorIKControl.IKConfigure { targetIk = goal, targetTransform = Make(body.gameObject.name + goal + "Target", body).transform });
        }
        return ik;
    }

    static CurvySpline Spline(string name, Component bike, float side)
    {
        // Four control-point segments go under the spline, named for example "LeftFootSplineCP0"
        // to "LeftFootSplineCP3"; Make puts each at the spline's origin, so all four start on one
        // point.
        CurvySpline spline = Add<CurvySpline>(name, bike);
        spline.transform.localPosition = new Vector3(side, 0.4f, 0);
        for (int i = 0; i < 4; i++)
        {
            Add<CurvySplineSegment>(name + "CP" + i, spline);
        }
        return spline;
    }
}

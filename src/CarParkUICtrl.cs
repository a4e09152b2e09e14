/*
 * Drives the level's on-screen HUD and its end panels for CarParkGameRule. Every frame it redraws
 * the clock from gameRule.time and the speed from the rule's vehicle. The ShowGet methods play a
 * reward pop-up and run their callback after the animation's animTime, and that is how the rule
 * delays applying score, cash and time. Pause, fail, win and result panels are activated here and
 * animated through UITween entries looked up by name, such as "Pause", "Fail" and "win".
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;
using WelbeVel.Rateme;
public class CarParkUICtrl : MonoBehaviour
{
    public CarParkGameRule gameRule;

    public Text gameTimeText;

    public Text infoText;

    public Text failInfoText;

    /// <summary>
    /// 暂停
    /// </summary>
    public GameObject pause;
    /// <summary>
    /// 胜利
    /// </summary>
    public GameObject win;
    /// <summary>
    /// 失败
    /// </summary>
    public GameObject fail;

    public Text goodText;
    /// <summary>
    /// 数星星文本
    /// </summary>
    public Text starCountText;
    /// <summary>
    /// 星星比例文本
    /// </summary>
    public Text starRatioText;
    /// <summary>
    /// 星星总的奖励
    /// </summary>
    public Text starBonusText;
    /// <summary>
    /// 数行程文本
    /// </summary>
    public Text timeCountText;
    /// <summary>
    /// 行程比例文本
    /// </summary>
    public Text timeRatioText;
    /// <summary>
    /// 行程总的奖励
    /// </summary>
    public Text timeBonusText;

    /// <summary>
    /// 数商品文本
    /// </summary>
    public Text goodCountText;
    /// <summary>
    /// 商品比例文本
    /// </summary>
    public Text goodRatioText;
    /// <summary>
    /// 商品总奖励
    /// </summary>
    public Text goodBonusText;
    /// <summary>
    /// 总的奖励
    /// </summary>
    public Text totalBonus;
    /// <summary>
    /// 操作按钮的父容器
    /// </summary>
    public Transform controlButtonsRoot;
    /// <summary>
    /// 黑蒙子对象，进入充值页面的时候显示，退出的时候取消显示
    /// </summary>
    public GameObject blackmask;
    /// <summary>
    /// 屏蔽连续调用失败UI panel
    /// </summary>
    public bool isShowFail = false;


    public GameObject[] ctrls;

    public GetRewardAnim getCashAnim;
    public Text getCashAnimText;

    public GetRewardAnim getScoreAnim;
    public Text getScoreAnimText;

    public GetRewardAnim getTimeAnim;
    public Text getTimeAnimText;

    public Text FreeMode_goodCountText;
    /// <summary>
    /// 商品比例文本
    /// </summary>
    public Text FreeMode_goodRatioText;
    /// <summary>
    /// 商品总奖励
    /// </summary>
    public Text FreeMode_goodBonusText;

    public Text FreeModeTotal;

    public GameObject result;

    public Text nowMoneyText;

    public GameObject cupRoot;
    public GameObject starRoot;

    public Text needScoreText;
    public Text nowScoreText;

    public StarToCupAnim scoreVSUIPanel;

    public Text speedText;

    public float speedRate = 2;

    public GameObject wrongDirection;

    public void ShowWrongDirection(bool _isShow = true)
    {
        wrongDirection.SetActive(_isShow);
    }

    public void ShowResult(string goodsCount, string goodsRatio, int goodsTotalBouns, string _Total)
    {
        // Closes any pause panel and hides the win tween first, then fills the free-mode texts and
        // shows the result panel with the win tween again.
        UITween.SetTweenHide("win");
        ClosePause();

        FreeMode_goodCountText.text = goodsCount;
        FreeMode_goodRatioText.text = goodsRatio;
        FreeMode_goodBonusText.text = goodsTotalBouns.ToString();
        FreeModeTotal.text = _Total;
        result.SetActive(true);
        UITween.ShowTween("win");
    }

    public void ShowGetCash(int _cash, Action _CallBack = null)
    {
        getCashAnimText.text = "+" + _cash.ToString();
        getCashAnim.PlayAnim();
        // The callback runs after animTime on a DOTween delay, so callers see their change only
        // once the pop-up has finished.
        DOVirtual.DelayedCall(getCashAnim.animTime, () =>
        {
            if (_CallBack != null)
            {
                _CallBack.Invoke();
            }
        });
    }
    public void ShowGetScore(int _score, Action _CallBack = null)
    {
        getScoreAnimText.text = "+" + _score.ToString();
        getScoreAnim.PlayAnim();
        DOVirtual.DelayedCall(getScoreAnim.animTime, () =>
        {
            if (_CallBack != null)
            {
                _CallBack.Invoke();
            }
        });
    }
    public void ShowGetTime(int _Time, Action _CallBack = null)
    {
        // Positive values get a leading plus sign; negative values already carry their minus sign,
        // and zero shows as 0.
        if (_Time > 0)
        {
            getTimeAnimText.text = "+" + _Time.ToString();
        }
        else
        {
            getTimeAnimText.text = string.Empty + _Time.ToString();
        }
        getTimeAnim.PlayAnim();
        DOVirtual.DelayedCall(getTimeAnim.animTime, () =>
        {
            if (_CallBack != null)
            {
                _CallBack.Invoke();
            }
        });
    }
    public void CopyObj()
    {
    }

    public void SetScoreText(int fScore)
    {
        nowScoreText.text = string.Empty + fScore;
    }
    public void FreshMoney(int _money)
    {
        nowMoneyText.text = _money.ToString();
    }

    // Use this for initialization
    void Start()
    {
        // Selects the control scheme and sets the score and money readouts to zero when the level
        // starts.
        FreashCtrl();
        SetScoreText(0);
        FreshMoney(0);
    }
    public void OpenPause()
    {
        pause.SetActive(true);
       
        UITween.ShowTween("Pause");
        // Kills any delayed deactivation still pending from ClosePause, so reopening within one
        // second is not undone by it.
        DOTween.Kill("ClosePause", false);

    }

    //点击继续按钮后调用
    public void ClosePause()
    {
        // Applies the saved control scheme again when leaving pause.
        FreashCtrl();
        UITween.HideTween("Pause");
        // The panel is deactivated one second later, after the hide tween; the id lets OpenPause
        // cancel this.
        DOVirtual.DelayedCall(1, () =>
        {
            pause.SetActive(false);
        }).SetId("ClosePause");
    }

    public void OpenFail()
    {
        // isShowFail blocks reopening the panel while it is set; HideFail clears it.
        if (!isShowFail)
        {
            MasterAudio.PlaySound("Fail");
            fail.SetActive(true);
            UITween.ShowTween("Fail");
        }
    }

    public void OpenWin()
    {
        win.SetActive(true);
        UITween.ShowTween("win");
    }

    public void FreashCtrl()
    {
        for (int i = 0; i < ctrls.Length; i++)
        {
            ctrls[i].SetActive(false);
        }
        // The saved CtrlType must index into ctrls; 0 is used when nothing is saved.
        ctrls[PlayerPrefs.GetInt("CtrlType", 0)].SetActive(true);
    }

    public Image starCountImage;
    public Sprite[] starSprites;

    /// <summary>
    /// 设置胜利后星星和游戏里面的商品的统计信息
    /// </summary>
    public void SetWinInfo(string starCount, string starsRatio, int starsTotalBouns, string goodsCount, string goodsRatio, int goodsTotalBouns)
    {
        starCountText.text = starCount;
      
        starRatioText.text = starsRatio;

        starBonusText.text = string.Empty + starsTotalBouns;


        goodCountText.text = goodsCount;
     
        goodRatioText.text = goodsRatio;
     
        goodBonusText.text = string.Empty + goodsTotalBouns;
   
        // The total is the sum of the two bonuses: a star bonus of 100 and cash of 250 give 350.
        totalBonus.text = string.Empty + (starsTotalBouns + goodsTotalBouns);
    }

    // Update is called once per frame
    void Update()
    {
        FreashTime();
        FreshSpeed();
    }

    public void ShowInfo(string info)
    {
        infoText.text = info;
        // The same message goes to both the in-game text and the fail panel text.
        failInfoText.text = info;
        UITween.ShowTween("ShowInfo");
    }

    private void FreashTime()
    {
        TimeSpan ts = TimeSpan.FromSeconds(gameRule.time);
        // Shows minutes, seconds and milliseconds: 75.5 seconds reads 01:15:500. Hours are not
        // shown, so 3700 seconds reads 01:40:000.
        gameTimeText.text = string.Format("{0:00}:{1:00}:{2:000}", ts.Minutes, ts.Seconds, ts.Milliseconds);
    }

    public void FreshSpeed()
    {
        // Speed times speedRate, rounded to a whole number: 40 at the default rate of 2 reads
        // 80KM/H.
        speedText.text = (CarParkGameRule.instanse.userCar.Speed * speedRate).ToString("f0") + "KM/H";
    }

    public float timeoo = 3;
    public void Boost()
    {
        // Holds the virtual Boost button down for timeoo seconds, then releases it.
        CrossPlatformInputManager.SetButtonDown("Boost");
        Debug.Log("Boost");
        DOVirtual.DelayedCall(timeoo, () => { CrossPlatformInputManager.SetButtonUp("Boost"); });
       
    }

    public void HideFail()
    {
        UITween.HideTween("Fail");
        isShowFail = false;
        fail.SetActive(false);
    }
}

/*
 * Win panel. showEf runs when a level is won: it shows the high score, picks one of two reward
 * icons, unlocks skins at certain mission indices, pauses the game and reports the level to the
 * Android side. Its two buttons stay disabled for one second. clickNext may show an interstitial
 * and moves on to the next mission. clickReward shows a rewarded ad and, on its success callback,
 * grants the tool matching the shown icon before moving on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WinView : MonoBehaviour
{
    public Button m_rw1Btn;
    public Button m_rw2Btn;
    public Transform m_obj;
    public Text m_txt;
    public Image m_rwIcon;
    /// <summary>
    /// Reward picked in showEf, 0 or 1, since Random.Range with int bounds excludes 2. Value 0
    /// shows the bomb icon. clickReward passes this value to AddTools as the tool index.
    /// </summary>
    int m_ind;
    /// <summary>
    /// Counts clickNext calls for showAd.
    /// </summary>
    int m_adInd;


    // Use this for initialization
    void Start () {
		
	}

    public void showEf()
    { 
        m_rw1Btn.interactable = false;
        m_rw2Btn.interactable = false;
        WinDoScale();
        AudioManager.PlayEffectAudio("win");
        m_txt.text = "Highest Score: " + Util.Singleton<GameManager>.Instance.m_UserInfo.m_hightSrc;
        // Invoke finds showBtn by its name, so renaming that method breaks the delayed re-enable.
        Invoke("showBtn", 1);

        m_ind = Random.Range(0, 2);

        if(m_ind== 0)
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/boom_ball");
        }
        else
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/Color_ball");
        }
        m_rwIcon.SetNativeSize();

        

        // Mission 10 also selects skin 1 and refreshes the view with its unlock display. Missions
        // 20 and 40 only mark skins 2 and 3 as owned.
        if(Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd == 10)
        {
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInd = 1;
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[1] = 1;
            MainMenuView.m_this.changeView();
            MainMenuView.m_this.unlockView(1);
        }
        else if(Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd == 20)
        {
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[2] = 1;
        }
        else if(Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd == 40)
        {
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[3] = 1;
        }
        else if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd == 10)
        {
            Util.Singleton<GameManager>.Instance.m_UserInfo.m_skinInfos[4] = 1;
        }
        Util.Singleton<GameManager>.Instance.OnPause();

        ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("SetUserLv", "" + Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd);

    }
    void showBtn()
    {
        m_rw1Btn.interactable = true;
        m_rw2Btn.interactable = true;

    }

    public void WinDoScale()
    {
        Vector3 tmpscale = new Vector3(1, 1, 1);
        float tmptime = 0.3f;
        m_obj.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        m_obj.DOScale(tmpscale, tmptime).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// An interstitial shows when the count mod 3 is 1 or 2, so calls with counts 0, 1, 2, 3, 4
    /// give skip, show, show, skip, show.
    /// </summary>
    void showAd()
    {
        if(m_adInd % 3 == 1 || m_adInd % 3 == 2)
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "胜利插屏");
            ControlsBase<AdControl>.Instance.ShowIntAd("4", () => { }, () => { });
        }
        m_adInd++;
    }
    /// <summary>
    /// Advances to the next mission and shows the loading view. The mission-10 check reads the
    /// index after nextMiss has run.
    /// </summary>
    void showEnd()
    {
        MainMenuView.m_this.nextMiss();
        MainMenuView.m_this.m_LoadingView.showView();
        if(Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd == 10)
        {
            MainMenuView.m_this.showSkip();
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void clickNext()
    {
        showAd();
        this.transform.gameObject.SetActive(false);
        Invoke("showEnd", 0);
    }

    /// <summary>
    /// Only the first callback acts: it grants one of tool m_ind, hides the panel and runs showEnd
    /// after 0.1 s. The other two callbacks do nothing, so the panel stays open.
    /// </summary>
    public void clickReward()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("3", () => {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "胜利奖励");
            Util.Singleton<GameManager>.Instance.AddTools(m_ind, 1);
            this.transform.gameObject.SetActive(false);
            Invoke("showEnd", 0.1f);
        }, () => {
        }, ()=> { });
    }
}

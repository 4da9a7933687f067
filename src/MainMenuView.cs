/*
 * Runs the main menu screen. It caches the starting cloud and button positions, resets the menu to
 * its idle state, and hands control to MainGameView when play starts. Start must run before
 * initView or clickStartMissGame, because both tween toward or away from the cached Y values and
 * cloud positions. The settings panel toggles the shake and sound flags on GameManager's user info
 * and follows each change with OnPause. The chosen skin sets the skybox through changeView,
 * unlockView slides in a banner for a new skin, and interstitial ads are shown on the first visit
 * and on alternate returns to the menu.
 */
using System;
using DG.Tweening;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuView : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live menu, set in Start. PlantView and ShopView reach MainGameView and
    /// changeView through it, so it is null until Start has run.
    /// </summary>
    public static MainMenuView m_this;
    public MainGameView m_MainGameView;
    /// <summary>
    /// Starts true, and while it is true initView takes the first-visit branch: loading view,
    /// interstitial, skybox refresh and a fresh random track.
    /// </summary>
    public static bool m_isFirst = true;
    public ShopView m_ShopView;
    public PublicView m_PublicView;
    public Image m_sharkBtn;
    public Image m_soundBtn;
    public Image m_sharkOffBtn;
    public Image m_soundOffBtn;
    public LoadingView m_LoadingView;
    public Text m_txt;
    public Transform m_skipBtn;
    public Transform m_shopBtn;
    public Transform m_sysBtn;
    public Transform m_unlockBg;
    public Transform m_trapBg;
    public Transform m_sysBtnBg;
    public SkipView m_skipView;
    public Transform m_cloud1;
    public Transform m_cloud2;
    public Image m_unlockSp;
    public Text m_unlockTxt;
    /// <summary>
    /// Cloud start positions cached in Start and restored by initView after clickStartMissGame has
    /// slid the clouds away.
    /// </summary>
    private Vector3 m_pos1;
    private Vector3 m_pos2;
    private Color m_color1;
    private Color m_color2;

    public bool m_isCatchAd;

    void Start()
    {
        m_this = this;
        // These reads must come before initView, which puts the clouds back at m_pos1 and m_pos2
        // and tweens the buttons to these Y values.
        m_pos1 = m_cloud1.transform.localPosition;
        m_pos2 = m_cloud2.transform.localPosition;
        m_sysPosY = m_sysBtn.transform.localPosition.y;
        m_shopPosY = m_shopBtn.transform.localPosition.y;
        m_skipPosY = m_skipBtn.transform.localPosition.y;
        initView();
        // The saved sound setting decides whether AudioManager is muted before any music starts.
        if (GameManager.Instance.m_UserInfo.SoundState)
        {
            AudioManager.m_isStop = false;
        }
        else
        {
            AudioManager.m_isStop = true;
        }
        AudioManager.SetBGMVolume(100);
        // One of "bgm1" to "bgm3" plays, picked at random.
        int ind = UnityEngine.Random.Range(1, 4);
        AudioManager.PlayBGM("bgm" + ind);
    }

    public void showSkip()
    {
        m_skipView.showView();
    }

    private void readyAd()
    {
        m_isCatchAd = true;
    }

    public void nextMiss()
    {
        GameManager.Instance.initGame();
        m_MainGameView.startGameView(1, 1);
    }

    /// <summary>
    /// Resets the menu to idle: it shows the menu and trap background, restores the clouds (hidden
    /// in test mode), hides the game view, and reinitialises then pauses the game. Passing isAd
    /// true suppresses the alternate-return interstitial, but the counter still advances.
    /// </summary>
    public void initView(bool isAd = false)
    {
        m_trapBg.gameObject.SetActive(true);
        this.transform.gameObject.SetActive(true);
        m_PublicView.gameObject.SetActive(true);
        m_shopBtn.gameObject.SetActive(true);
        m_PublicView.gameObject.SetActive(true);
        m_cloud1.transform.localPosition = m_pos1;
        m_cloud2.transform.localPosition = m_pos2;
        m_cloud1.gameObject.SetActive(true);
        m_cloud2.gameObject.SetActive(true);
        if (AppConst.m_isTest)
        {
            m_cloud1.gameObject.SetActive(false);
            m_cloud2.gameObject.SetActive(false);
        }
        m_MainGameView.gameObject.SetActive(false);
        GameManager.Instance.initGame();
        GameManager.Instance.OnPause();
        m_txt.text = "Highest Score: " + GameManager.Instance.m_UserInfo.m_hightSrc;
        if (m_isFirst)
        {
            // Reached through the static m_this, which Start sets just before it calls initView.
            m_this.m_LoadingView.showView();
            ControlsBase<AdControl>.Instance.ShowIntAd("2", () =>
            {

            }, () =>
            {

            });
            changeView();
            AudioManager.StopBGM();
            int ind = UnityEngine.Random.Range(1, 4);
            AudioManager.PlayBGM("bgm" + ind);
        }
        else
        {
            // Interstitial on every other return. m_adInd starts at 0, so the first return shows
            // none (0 % 2 == 0) and bumps it to 1, the second return shows one, the third none,
            // and so on.
            if (!isAd && (m_adInd % 2) == 1)
            {
                ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "主页插屏");
                ControlsBase<AdControl>.Instance.ShowIntAd("2", () =>
                {

                }, () =>
                {

                });
            }
            m_adInd++;
            // Slides the three buttons back to the Y values cached in Start, undoing the offsets
            // applied in clickStartMissGame.
            m_sysBtn.transform.DOLocalMoveY(m_sysPosY, 0.5f);
            m_shopBtn.transform.DOLocalMoveY(m_shopPosY, 0.5f);
            m_skipBtn.transform.DOLocalMoveY(m_skipPosY, 0.5f);
        }
        // The skip button is hidden on leaving initView, whichever branch ran.
        m_skipBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// Counts initView calls outside the first-visit branch; its parity gates the interstitial.
    /// </summary>
    private int m_adInd;

    private float m_sysPosY;
    private float m_shopPosY;
    private float m_skipPosY;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is forwarded to Android as a "doback" call with empty callbacks; nothing else
            // changes in the game.
            ControlsBase<AndroidControl>.Instance.CallAndroidFunc("doback", "", () =>
                {

                }, () =>
                {

                });
        }
    }

    /// <summary>
    /// Toggles the settings panel. On opening, the off overlays are synced to the saved shake and
    /// sound flags, so an off overlay shows only when its flag is false.
    /// </summary>
    public void clickSysBtn()
    {
        AudioManager.PlayEffectAudio("click");
        if (m_sysBtnBg.gameObject.activeSelf)
        {
            m_sysBtnBg.gameObject.SetActive(false);
            return;
        }
        if (GameManager.Instance.m_UserInfo.YaoState)
        {
            m_sharkOffBtn.gameObject.SetActive(false);
        }
        else
        {
            m_sharkOffBtn.gameObject.SetActive(true);
        }
        if (GameManager.Instance.m_UserInfo.SoundState)
        {
            m_soundOffBtn.gameObject.SetActive(false);
        }
        else
        {
            m_soundOffBtn.gameObject.SetActive(true);
        }
        m_sysBtnBg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Flips the shake flag and its off overlay together, so the overlay keeps matching the saved
    /// flag.
    /// </summary>
    public void clickSharkBtn()
    {
        if (GameManager.Instance.m_UserInfo.YaoState)
        {
            GameManager.Instance.m_UserInfo.YaoState = false;
            m_sharkOffBtn.gameObject.SetActive(true);
        }
        else
        {
            GameManager.Instance.m_UserInfo.YaoState = true;
            m_sharkOffBtn.gameObject.SetActive(false);
        }
        GameManager.Instance.OnPause();
    }

    /// <summary>
    /// Muting stops the music at once. Unmuting plays the track named "bgm" rather than one of the
    /// numbered tracks picked in Start.
    /// </summary>
    public void clickSoundBtn()
    {
        if (GameManager.Instance.m_UserInfo.SoundState)
        {
            GameManager.Instance.m_UserInfo.SoundState = false;
            m_soundOffBtn.gameObject.SetActive(true);
            AudioManager.m_isStop = true;
            AudioManager.StopBGM();
        }
        else
        {
            GameManager.Instance.m_UserInfo.SoundState = true;
            m_soundOffBtn.gameObject.SetActive(false);
            AudioManager.m_isStop = false;
            AudioManager.PlayBGM("bgm");
        }
        GameManager.Instance.OnPause();
    }

    /// <summary>
    /// Leaves the menu for level play. The menu hides, MainGameView starts with (1, 1), the buttons
    /// slide up from their cached positions, and each cloud slides 100 units outward over one
    /// second before hiding.
    /// </summary>
    public void clickStartMissGame()
    {
        m_sysBtnBg.gameObject.SetActive(false);
        AudioManager.PlayEffectAudio("click");
        this.transform.gameObject.SetActive(false);
        m_MainGameView.startGameView(1, 1);
        m_trapBg.gameObject.SetActive(true);
        // The skip button moves 250 rather than 150; initView later tweens all three buttons back
        // to their cached Y.
        m_sysBtn.transform.DOLocalMoveY(m_sysPosY + 150, 0.5f);
        m_shopBtn.transform.DOLocalMoveY(m_shopPosY + 150, 0.5f);
        m_skipBtn.transform.DOLocalMoveY(m_skipPosY + 250, 0.5f);

        Sequence seq = DOTween.Sequence();
        seq.Append(m_cloud1.transform.DOLocalMoveX(m_cloud1.transform.localPosition.x - 100, 1f));
        seq.AppendCallback(() =>
            {
                m_cloud1.gameObject.SetActive(false);
            });
        Sequence seq1 = DOTween.Sequence();
        seq1.Append(m_cloud2.transform.DOLocalMoveX(m_cloud2.transform.localPosition.x + 100, 1f));
        seq1.AppendCallback(() =>
            {
                m_cloud2.gameObject.SetActive(false);
            });
    }

    public void clickShopView()
    {
        m_ShopView.showView();
    }

    /// <summary>
    /// Records the click in m_isClickSkip and follows it with OnPause before asking Android to open
    /// the store page.
    /// </summary>
    public void skipMarket()
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "评分跳转");
        GameManager.Instance.m_UserInfo.m_isClickSkip = true;
        GameManager.Instance.OnPause();
        ControlsBase<AndroidControl>.Instance.CallAndroidSkipMarketFunc("skipMarket");
    }

    /// <summary>
    /// Counts the skins marked 1 in m_skinInfos for the banner text; for example, m_skinInfos
    /// {1,0,1,1} gives "(3 / 4)".
    /// </summary>
    public void unlockView(int ind)
    {
        int cNum = 0;
        for (int i = 0; i < GameManager.Instance.m_UserInfo.m_skinInfos.Length; i++)
        {
            if (GameManager.Instance.m_UserInfo.m_skinInfos[i] == 1)
            {
                cNum++;
            }
        }
        m_unlockTxt.text = "Unlock New Skin\n(" + cNum + " / 4)";
        // ind 1 loads sence3 and ind 2 loads sence2; any ind outside 0 to 3 keeps the previous
        // sprite.
        if (ind == 0)
        {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/sence1");
        }
        else if (ind == 1)
        {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/sence3");
        }
        else if (ind == 2)
        {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/sence2");
        }
        else if (ind == 3)
        {
            m_unlockSp.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/scene/sence4");
        }
        // The banner slides in to x -8 with overshoot over 0.5 s, stays for 2 s, then slides back
        // out to x -413.
        Sequence seq = DOTween.Sequence();
        seq.Append(m_unlockBg.DOLocalMoveX(-8, 0.5f).SetEase(Ease.OutBack));
        seq.AppendInterval(2f);
        seq.Append(m_unlockBg.DOLocalMoveX(-413, 0.5f).SetEase(Ease.InBack));
    }

    /// <summary>
    /// Sets the skybox from m_skinInd: 0 is def, 1 green, 2 purple, 3 yellow; any other value keeps
    /// the current skybox. ShopView.selectInd calls this after changing the skin.
    /// </summary>
    public void changeView()
    {
        if (GameManager.Instance.m_UserInfo.m_skinInd == 0)
        {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/def");
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInd == 1)
        {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/green");
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInd == 2)
        {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/purple");
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInd == 3)
        {
            RenderSettings.skybox = ResourcesLoad.Load<Material>("skybox/yellow");
        }
    }
}

/*
 * Checks the loading scene, the main menu and its panels, and the ground under the tower. To set
 * up a player, a test sets values on the shared GameManager, calls OnPause and drops the instance,
 * and it expects those values back once Scenes.start loads. Panels are driven with "click
 * View.method" lines through Game.cmd. Saved state is read from a new GameManager, and ads and
 * vibration from the captured Android text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Loading, the main menu, settings, shop, rate panel and the ground.
/// </summary>
public class MenuTests
{
    [Fact]
    public void loadingFillsItsSliderAndOpensMainGameOnceAt5s()
    {
        Game.reset();
        Scenes.start();
        LoadView load = (LoadView)Scenes.m_views["LoadView"];
        // At 4.9 s the slider is full but no menu exists yet. By 5.1 s the menu is open and the
        // load view is destroyed.
        Host.Run(4.9f);
        Assert.Equal(1, load.mSlider.value);
        Assert.True(MainMenuView.m_this == null);
        Host.Run(0.2f);
        MainMenuView menu = MainMenuView.m_this;
        Assert.True(menu != null);
        Assert.True(load == null);
        // Five more seconds must not open a second menu.
        Host.Run(5);
        Assert.Same(menu, MainMenuView.m_this);
    }

    [Fact]
    public void mainMenuShowsTowerScoreMusicSkyboxAndFadesTheLoadingView()
    {
        Game.reset();
        // Score 12 and skin 2 are saved before the start; skin 2 shows as the purple skybox.
        GameManager.Instance.m_UserInfo.m_hightSrc = 12;
        GameManager.Instance.m_UserInfo.m_skinInd = 2;
        GameManager.Instance.OnPause();
        Game.newInstance<GameManager>();
        Scenes.start();
        // Output is captured over the whole load, because interstitial 2 is expected during it.
        string android = Game.android(() => Host.Run(5.1f));

        MainMenuView menu = MainMenuView.m_this;
        Assert.Contains("showIntAd(2)", android);
        Assert.Equal("Highest Score: 12", menu.m_txt.text);
        Assert.Equal(120, Program.liveBlocks().Count);
        Assert.StartsWith("Sound/bgm", Game.music());
        Assert.Equal("skybox/purple", RenderSettings.skybox.name);
        Image loading = menu.m_LoadingView.GetComponent<Image>();
        Assert.True(loading.gameObject.activeSelf);
        // Just after opening, the loading overlay is midway through its fade, neither opaque nor
        // clear. A second later it is hidden.
        Assert.InRange(loading.color.a, 0.01f, 0.99f);
        Host.Run(1);
        Assert.False(loading.gameObject.activeSelf);
    }

    [Fact]
    public void noMusicWhenSoundIsOff()
    {
        Game.reset();
        GameManager.Instance.m_UserInfo.SoundState = false;
        GameManager.Instance.OnPause();
        Game.newInstance<GameManager>();
        Scenes.start();
        Host.Run(6);
        Assert.Null(Game.music());
    }

    [Fact]
    public void settingsShowTheSavedStateToggleAndFreezeTime()
    {
        MainMenuView menu = Game.menu();
        Game.cmd("click MainMenuView.clickSysBtn");
        Assert.True(menu.m_sysBtnBg.gameObject.activeSelf);
        Assert.False(menu.m_sharkOffBtn.gameObject.activeSelf);
        Assert.False(menu.m_soundOffBtn.gameObject.activeSelf);
        // The settings panel pauses the game by setting the time scale to 0, and closing it sets
        // the scale back to 1.
        Assert.Equal(0, Time.timeScale);

        Game.cmd("click MainMenuView.clickSharkBtn");
        Game.cmd("click MainMenuView.clickSoundBtn");
        Assert.True(menu.m_sharkOffBtn.gameObject.activeSelf);
        Assert.True(menu.m_soundOffBtn.gameObject.activeSelf);
        Assert.Null(Game.music());
        UserInfo saved = new GameManager().m_UserInfo;
        Assert.False(saved.YaoState);
        Assert.False(saved.SoundState);
        // With vibration off, PlayShock prints nothing on the Android side.
        Assert.DoesNotContain("playShock", Game.android(() => ControlsBase<AndroidControl>.Instance.PlayShock(50)));

        Game.cmd("click SysView.clickClose");
        Assert.False(menu.m_sysBtnBg.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Game.cmd("click MainMenuView.clickSysBtn");
        Assert.True(menu.m_soundOffBtn.gameObject.activeSelf);
        Game.cmd("click MainMenuView.clickSoundBtn");
        // Turning sound back on plays the clip named exactly Sound/bgm. Clicking the settings
        // button a second time closes the panel.
        Assert.Equal("Sound/bgm", Game.music());
        Game.cmd("click MainMenuView.clickSysBtn");
        Assert.False(menu.m_sysBtnBg.gameObject.activeSelf);
    }

    [Fact]
    public void shopShowsSlotsSelectsAndBuysSkinsAfterAnAd()
    {
        MainMenuView menu = Game.menu();
        ShopView shop = menu.m_ShopView;
        Game.cmd("click MainMenuView.clickShopView");
        Assert.True(shop.gameObject.activeSelf);
        // A new player has slot 1 in use and slot 3 locked, with its unlock level shown.
        Assert.True(shop.m_useing1.gameObject.activeSelf);
        Assert.True(shop.m_lockBg3.gameObject.activeSelf);
        Assert.Equal("Lv 10 Unlock", shop.m_text3.text);

        // With no ad ready, buying skin 2 changes nothing. With an ad ready, rewarded ad 3 shows
        // and the skin is saved as owned.
        AndroidJavaObject.adsReady = false;
        Game.cmd("click ShopView.buyInd 2");
        Assert.Equal(0, GameManager.Instance.m_UserInfo.m_skinInfos[2]);
        AndroidJavaObject.adsReady = true;
        Assert.Contains("showRwAd(3)", Game.android(() => Game.cmd("click ShopView.buyInd 2")));
        Assert.Equal(1, new GameManager().m_UserInfo.m_skinInfos[2]);
        Assert.True(shop.m_slting3.gameObject.activeSelf);

        // Skin indexes count from 0 and slots from 1, so selecting 2 moves the in-use mark to slot
        // 3 and makes slot 1 selectable.
        Game.cmd("click ShopView.selectInd 2");
        Assert.Equal(2, GameManager.Instance.m_UserInfo.m_skinInd);
        Assert.Equal("skybox/purple", RenderSettings.skybox.name);
        Assert.True(shop.m_useing3.gameObject.activeSelf);
        Assert.True(shop.m_slting1.gameObject.activeSelf);
        Assert.False(shop.m_lockBg3.gameObject.activeSelf);

        Game.cmd("key escape");
        Assert.False(shop.gameObject.activeSelf);
        Game.cmd("click MainMenuView.clickShopView");
        Game.cmd("click ShopView.clickBack");
        Assert.False(shop.gameObject.activeSelf);
    }

    [Fact]
    public void ratePanelOpensAfterTheWinThatReachesLevel10()
    {
        Game.reset();
        // Level index 9 is saved so that a single win reaches level 10.
        GameManager.Instance.m_UserInfo.m_missInd = 9;
        GameManager.Instance.OnPause();
        Game.newInstance<GameManager>();
        Scenes.start();
        Host.Run(6);
        MainMenuView menu = MainMenuView.m_this;
        Play.winLevel(menu);
        Host.Run(2.1f);
        Game.cmd("click WinView.clickNext");
        Assert.True(menu.m_skipView.gameObject.activeSelf);

        string android = Game.android(() => Game.cmd("click MainMenuView.skipMarket"));
        Assert.Contains("skipMarket()", android);
        Assert.True(new GameManager().m_UserInfo.m_isClickSkip);
        Game.cmd("click SkipView.clickClose");
        Assert.False(menu.m_skipView.gameObject.activeSelf);
    }

    [Fact]
    public void theGroundRemovesAFallenBlockAndCountsIt()
    {
        MainGameView game = Game.play();
        // A block of colour 0 is dropped with the fall command. The ground destroys it, and the
        // first target label counts it as 1.
        int n = Play.find(b => b.getColor() == 0);
        TrapView block = Program.liveBlocks()[n];
        Game.cmd("fall " + n);
        Assert.True(block == null);
        Assert.Equal("1/" + AppConst.m_MissData[1].m_aniNums1, game.m_animaNum1.text);
    }
}

/*
 * Plays whole levels through the Game and Play helpers and checks what each outcome leaves behind:
 * tool blocks, floor clearing, wins, failures and going back to the menu. Every test starts from
 * Game.reset, called directly or through Game.menu or Game.play, so progress saved by one test
 * cannot reach the next. Saved progress is read from a new GameManager rather than the shared
 * instance. Ads and vibration are checked in the Android text that Game.android captures while a
 * step runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tool blocks, floors, win, fail and back.
/// </summary>
public class LevelTests
{
    [Fact]
    public void aBrokenBombBlockPushesBodiesAndALightningBlockClearsItsColour()
    {
        MainGameView game = Game.play();
        // The bomb goes on a block of the loaded ball's colour, and the ball is then shot at that
        // block's index in the live list.
        TrapView bomb = Program.liveBlocks().First(b => b.getColor() == game.m_ballInd);
        // Tool type 1 makes a bomb block: its break must vibrate at 100 and leave at least one
        // other block moving.
        bomb.setToolTp(1);
        string android = Game.android(() => Play.shootAt(Program.liveBlocks().IndexOf(bomb)));
        Assert.Contains("playShock(100)", android);
        Assert.Contains(Program.liveBlocks(), b => b.GetComponent<Rigidbody>().velocity.magnitude > 0);

        // The colour is read only after the wait, because the first shot has already loaded the
        // next ball.
        Host.Run(0.5f);
        int colour = game.m_ballInd;
        List<TrapView> same = Program.liveBlocks().Where(b => b.getColor() == colour).ToList();
        // Tool type 2 is the lightning block: one hit must delete every live block of its colour,
        // whatever floor it is on.
        same[0].setToolTp(2);
        Play.shootAt(Program.liveBlocks().IndexOf(same[0]));
        Assert.All(same, b => Assert.True(b.m_isDel));
        Assert.DoesNotContain(Program.liveBlocks(), b => b.getColor() == colour);
    }

    [Fact]
    public void aClearedFloorAddsAFloorStartsTheNextAndLowersTheCamera()
    {
        Game.reset();
        // The tower holds 120 blocks over 10 floors, so twelve to a floor; twelve free bombs cover
        // one bomb per shot on the first floor.
        GameManager.Instance.m_UserInfo.m_tool1Nums = 12;
        Scenes.start();
        Host.Run(6);
        MainGameView game = MainMenuView.m_this.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        Host.Run(1);
        // The floor that holds the first live block is the one this test clears.
        TrapfloorView first = Program.liveBlocks()[0].GetComponentInParent<TrapfloorView>();
        TrapfloorView[] floors = first.m_TrapGroupView.GetComponentsInChildren<TrapfloorView>();
        Assert.Equal(10, floors.Length);
        // The tenth floor has not started yet; it should become the start floor once the first
        // floor is gone.
        Assert.False(floors[9].m_isStart);
        int n;
        // Each pass arms a bomb, shoots the first block left on that floor and waits 0.35 s for
        // the next ball. The loop ends when find returns -1.
        while ((n = Play.find(b => b.GetComponentInParent<TrapfloorView>() == first)) >= 0)
        {
            Game.cmd("click MainGameView.clickConTool");
            Play.shootAt(n);
            Host.Run(0.35f);
        }
        Host.Run(1.5f);
        // Unity's overloaded == treats a destroyed object as null, which is why this is not
        // Assert.Null.
        Assert.True(first == null);
        Assert.True(floors[9].m_isStart);
        TrapfloorView added = floors[9].m_TrapGroupView.GetComponentsInChildren<TrapfloorView>().Last();
        Assert.Equal(10, added.m_floorInd);
        // The added floor sits 4.5 below the last one. Precision 3 compares the floats to three
        // decimals.
        Assert.Equal(floors[9].transform.localPosition.y - 4.5f, added.transform.localPosition.y, 3);
        // The camera starts at 1.5 and drops one floor height of 4.5, so it ends at -3.
        Assert.Equal(1.5f - 4.5f, game.m_Camera.transform.localPosition.y, 3);
    }

    [Fact]
    public void aWinSavesProgressSweepsTheCameraAndShowsTheWinPanelAt2s()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = Play.winLevel(menu);
        Assert.True(game.m_isEnd);
        UserInfo saved = new GameManager().m_UserInfo;
        // Level 1 was won, so the saved level index moves on to 2.
        Assert.Equal(2, saved.m_missInd);
        Assert.True(saved.m_hightSrc > 0);
        float y = game.m_Camera.transform.localPosition.y;
        Host.Run(0.5f);
        // In the first half second the camera sweeps down by 8.
        Assert.Equal(y - 8, game.m_Camera.transform.localPosition.y, 3);
        // At 1.9 s the win panel is still hidden, and by 2.1 s it is shown, which brackets the 2 s
        // opening.
        Host.Run(1.4f);
        Assert.False(game.m_WinView.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.True(game.m_WinView.gameObject.activeSelf);
        Assert.Equal("Highest Score: " + saved.m_hightSrc, game.m_WinView.m_txt.text);
        Assert.NotNull(game.m_WinView.m_rwIcon.sprite);

        // The reward adds one to the sum of both tool counts. The test compares the sum because it
        // does not fix which tool gets the point.
        int tools = saved.m_tool1Nums + saved.m_tool2Nums;
        Assert.Contains("showRwAd(3)", Game.android(() => Game.cmd("click WinView.clickReward")));
        saved = new GameManager().m_UserInfo;
        Assert.Equal(tools + 1, saved.m_tool1Nums + saved.m_tool2Nums);
        Host.Run(0.2f);
        Assert.False(game.m_WinView.gameObject.activeSelf);
        Assert.Equal("2", game.m_nowLvTxt.text);
    }

    [Fact]
    public void winsAtLevels10_20_40UnlockSkinsAndNextShowsAnAdOnTwoOfThree()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = menu.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        List<bool> ads = new List<bool>();
        foreach (int level in new[] { 9, 19, 39 })
        {
            // An index of 9, 19 or 39 before each win makes that win reach level 10, 20 or 40.
            GameManager.Instance.m_UserInfo.m_missInd = level;
            Play.win(game);
            Host.Run(2.1f);
            ads.Add(Game.android(() => Game.cmd("click WinView.clickNext")).Contains("showIntAd(4)"));
        }
        // Of the three Next clicks, only the second and third show the interstitial with argument
        // 4.
        Assert.Equal(new[] { false, true, true }, ads);
        UserInfo saved = new GameManager().m_UserInfo;
        // All four skins end up owned: one from the start and one for each of the three levels.
        // The skin in use becomes 1, which shows as the green skybox.
        Assert.Equal(new[] { 1, 1, 1, 1 }, saved.m_skinInfos);
        Assert.Equal(1, saved.m_skinInd);
        Assert.Equal("skybox/green", RenderSettings.skybox.name);
    }

    [Fact]
    public void withNoBallsLeftTheFailPanelOffersARevive()
    {
        MainGameView game = Play.fail(Game.play());
        FailView fail = game.m_FailView;
        Assert.True(game.m_timeBg.gameObject.activeSelf);
        // The fail panel is still hidden at 2.5 s and shown by 3 s, with the revive button but
        // without the no button. The no button appears 2 s later.
        Host.Run(2.5f);
        Assert.False(fail.gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.True(fail.gameObject.activeSelf);
        Assert.True(fail.m_saveBtn.gameObject.activeSelf);
        Assert.False(fail.m_noBtn.gameObject.activeSelf);
        Host.Run(2);
        Assert.True(fail.m_noBtn.gameObject.activeSelf);

        // Reviving plays rewarded ad 5, closes the panel, takes the level out of its end state and
        // gives five balls, one of them loaded.
        Assert.Contains("showRwAd(5)", Game.android(() => Game.cmd("click FailView.clickSave")));
        Assert.False(fail.gameObject.activeSelf);
        Assert.False(game.m_isEnd);
        Assert.Equal("5", game.m_ballNumTxt.text);
        Assert.NotNull(game.getBallObj());
    }

    [Fact]
    public void theFailPanelsRewardAndCloseGoToTheMenu()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = menu.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        Play.fail(game);
        // By 8.1 s after the last ball, the panel has traded the revive button for reward and
        // close.
        Host.Run(8.1f);
        Assert.True(game.m_FailView.m_rwBtn.gameObject.activeSelf);
        Assert.True(game.m_FailView.m_closeBtn.gameObject.activeSelf);
        Assert.False(game.m_FailView.m_saveBtn.gameObject.activeSelf);
        int tools = GameManager.Instance.m_UserInfo.m_tool1Nums + GameManager.Instance.m_UserInfo.m_tool2Nums;
        Game.cmd("click FailView.clickReward");
        Host.Run(0.2f);
        Assert.Equal(tools + 1, GameManager.Instance.m_UserInfo.m_tool1Nums + GameManager.Instance.m_UserInfo.m_tool2Nums);
        Assert.True(menu.gameObject.activeSelf);
        Assert.False(game.gameObject.activeSelf);

        List<bool> ads = new List<bool>();
        // Two more failures are each closed from the panel; the interstitial shows on the second
        // close only.
        for (int i = 0; i < 2; i++)
        {
            Game.cmd("click MainMenuView.clickStartMissGame");
            Play.fail(game);
            Host.Run(8.1f);
            ads.Add(Game.android(() => Game.cmd("click FailView.clickClose")).Contains("showIntAd(4)"));
            Host.Run(0.2f);
            Assert.True(menu.gameObject.activeSelf);
        }
        Assert.Equal(new[] { false, true }, ads);
    }

    [Fact]
    public void backGoesToTheMenuWithAnAdOnEverySecondReturnNotAfterTheEnd()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = menu.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        Host.Run(1);
        Assert.DoesNotContain("showIntAd", Game.android(() => Game.cmd("click MainGameView.clickBack")));
        Assert.True(menu.gameObject.activeSelf);
        Assert.False(game.gameObject.activeSelf);
        // Going back rebuilds the menu tower with all 120 blocks.
        Assert.Equal(120, Program.liveBlocks().Count);

        Game.cmd("click MainMenuView.clickStartMissGame");
        Host.Run(1);
        // Escape works like the back button, and this second return shows interstitial 2.
        Assert.Contains("showIntAd(2)", Game.android(() => Game.cmd("key escape")));
        Assert.True(menu.gameObject.activeSelf);

        // After a win the level is over, so neither escape nor back leaves the level view.
        Play.winLevel(menu);
        Game.cmd("key escape");
        Game.cmd("click MainGameView.clickBack");
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(game.gameObject.activeSelf);
    }
}

/*
 * Starts levels and checks the play inside them: ball loading, tap shots, drags that turn the rig,
 * hits of the same or another colour, ball swaps, and the bomb and rainbow tools. Most tests begin
 * at Game.play, where the first ball is already loaded; the rest start from the menu to see what
 * happens before loading. Shots go through Play.shootAt, which taps to fire and names the live
 * block that is hit. Timings are stepped with Host.Run, and each check falls between two waits
 * that bracket the expected moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starting a level, shooting, hits, turning, swapping and the two tools.
/// </summary>
public class PlayTests
{
    [Fact]
    public void startingALevelShowsTargetsSlidesControlsInAndLoadsBalls()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = menu.m_MainGameView;
        string android = Game.android(() => Game.cmd("click MainMenuView.clickStartMissGame"));
        // Starting a level asks the Android side whether an ad is cached.
        Assert.Contains("isCatchAd()", android);
        Assert.Equal("1", game.m_nowLvTxt.text);
        Transform[] bgs = { game.m_animabg1, game.m_animabg2, game.m_animabg3, game.m_animabg4, game.m_animabg5, game.m_animabg6 };
        // Five of the six target backgrounds are shown here, 130 apart and centred on 0.
        Assert.Equal(new float[] { -260, -130, 0, 130, 260 }, bgs.Where(b => b.gameObject.activeSelf).Select(b => b.localPosition.x));
        Assert.Equal("0/" + AppConst.m_MissData[1].m_aniNums1, game.m_animaNum1.text);
        Assert.Equal("1", game.m_toolNumtxt1.text);
        Assert.True(game.m_btnTool2.interactable);
        // No balls exist at the start. Half a second later two are loaded, the current ball and
        // the next, and the count reads 20.
        Assert.Empty(game.m_ballBg.GetComponentsInChildren<BallView>());

        Host.Run(0.5f);
        Assert.Equal(2, game.m_ballBg.GetComponentsInChildren<BallView>().Length);
        Assert.Equal("20", game.m_ballNumTxt.text);
        Assert.True(game.m_ballNumTxt.gameObject.activeInHierarchy);
        // The animal on a block of the ball's colour idles until doHit moves it to the Hit state.
        Animator animal = Program.liveBlocks().First(b => b.getColor() == game.m_ballInd).m_TrapAnimalView.m_Animator;
        Assert.True(animal.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        animal.GetComponent<TrapAnimalView>().doHit();
        Assert.True(animal.GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        Host.Run(0.5f);
        // After another half second the back button and tool buttons have slid in to -60 and 200,
        // and the menu clouds are hidden.
        Assert.Equal(-60, game.m_backBtn.localPosition.y);
        Assert.Equal(200, game.m_btnTool1.transform.localPosition.y);
        Assert.False(menu.m_cloud1.gameObject.activeSelf);
        Assert.False(menu.m_cloud2.gameObject.activeSelf);
    }

    [Fact]
    public void toolButtonsWithoutFreeUsesFollowAdReadiness()
    {
        Game.reset();
        // With no free bombs and no ad ready, the bomb button is disabled and its count badge
        // hidden.
        GameManager.Instance.m_UserInfo.m_tool1Nums = 0;
        AndroidJavaObject.adsReady = false;
        Scenes.start();
        Host.Run(6);
        MainGameView game = MainMenuView.m_this.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        Assert.False(game.m_btnTool1.interactable);
        Assert.False(game.m_toolNumbg1.gameObject.activeSelf);
        AndroidJavaObject.adsReady = true;
        // The six-second wait lets the readiness be checked again, after which the button is
        // enabled and shows the ad logo.
        Host.Run(6);
        Assert.True(game.m_btnTool1.interactable);
        Assert.True(game.m_adLogo1.gameObject.activeSelf);
    }

    [Fact]
    public void aTapFiresTheBallWithAForceFromTheTapPoint()
    {
        MainGameView game = Game.play();
        GameObject ball = game.getBallObj();
        // This tap lands at 720,1280, twice the 360,640 used elsewhere.
        Game.cmd("tap 720 1280");
        Assert.Same(game.m_ballRunBg, ball.transform.parent);
        Vector3 v = ball.GetComponentInChildren<Rigidbody>().velocity;
        // The expected velocity works out to 13800, 33180 and 35000.
        Assert.Equal(new Vector3(20 * 690, (9.5f + 30) * 840, 35000), v);
        Assert.NotSame(ball, game.getBallObj());
        // The stored count drops to 18 at once because the next ball is loaded, while the label
        // reads 19 only after 0.4 s.
        Assert.Equal(18, GameManager.Instance.m_ballNum);
        Host.Run(0.4f);
        Assert.Equal("19", game.m_ballNumTxt.text);
        Host.Run(2.6f);
        // Three seconds after the shot, the fired ball has been destroyed.
        Assert.True(ball.GetComponentInChildren<BallView>() == null);
    }

    [Fact]
    public void tapsBeforeTheStartMidSwapAndAfterTheEndDoNothing()
    {
        MainMenuView menu = Game.menu();
        MainGameView game = menu.m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        // The count is 19 after loading and stays 19 at the end, which shows that none of the
        // three taps spent a ball.
        Game.cmd("tap 360 640");
        Host.Run(1);
        Assert.Equal(19, GameManager.Instance.m_ballNum);
        // A tap during the swap fires nothing.
        Game.cmd("click MainGameView.changeBall");
        Game.cmd("tap 360 640");
        Assert.Empty(game.m_ballRunBg.GetComponentsInChildren<BallView>());
        Host.Run(1);
        // Ending the level as a loss stops taps from firing.
        game.endGameView(false);
        Game.cmd("tap 360 640");
        Assert.Empty(game.m_ballRunBg.GetComponentsInChildren<BallView>());
        Assert.Equal(19, GameManager.Instance.m_ballNum);
    }

    [Fact]
    public void aHitOfTheSameColourBreaksTheChainAndScores()
    {
        MainGameView game = Game.play();
        int colour = game.m_ballInd;
        // A hit in a run of two or more, on a floor that also holds a block of that colour apart from it.
        System.Func<List<TrapView>, TrapView> apartFrom = run => Program.liveBlocks().FirstOrDefault(o => o.transform.parent == run[0].transform.parent && o.getColor() == colour && !run.Contains(o));
        // The target block is a same-coloured block in a chain of two or more, on a floor that
        // also holds a block of that colour outside the chain. That lone block shows that a break
        // reaches only blocks that touch.
        int n = Play.find(b => b.getColor() == colour && Play.chain(b).Count > 1 && apartFrom(Play.chain(b)) != null);
        List<TrapView> chain = Play.chain(Program.liveBlocks()[n]);
        TrapView apart = apartFrom(chain);
        string android = Game.android(() => Play.shootAt(n));

        Assert.All(chain, b => Assert.True(b.m_isDel));
        Assert.False(apart.m_isDel);
        // There is one vibration at 50 per broken block. Splitting on the marker gives one piece
        // more than the number of vibrations.
        Assert.Equal(chain.Count, android.Split("playShock(50)").Length - 1);
        Text label = Play.labels(game)[colour];
        Assert.StartsWith(chain.Count + "/", label.text);
        // The score label reads 1 at once and floats +1. After a second it equals the chain
        // length, so the points arrive one block at a time.
        Assert.Equal("1", game.m_missscoreTxt.text);
        Assert.Equal("+1", game.m_missscoreTxtBg.GetComponentInChildren<ScoreTxtView>().m_txt.text);
        Host.Run(1);
        Assert.Equal("" + chain.Count, game.m_missscoreTxt.text);
        Assert.True(Program.liveBlocks().All(b => !chain.Contains(b)));
    }

    [Fact]
    public void aMetTargetShowsItsMarkAndTheColourIsNoLongerDealt()
    {
        MainGameView game = Game.play();
        int target = AppConst.m_MissData[1].m_aniNums1;
        // Breaking colour 0 as many times as its target meets that target. None of the 100 sampled
        // colours may then be 0.
        for (int i = 0; i < target; i++)
        {
            game.breakTrap(0);
        }
        Assert.Equal(target + "/" + target, game.m_animaNum1.text);
        Assert.True(game.m_animafg1.gameObject.activeSelf);
        for (int i = 0; i < 100; i++)
        {
            Assert.NotEqual(0, GameManager.Instance.getColorInd());
        }
    }

    [Fact]
    public void aHitOfAnotherColourRecoloursTheBlockAfterHalfASecond()
    {
        MainGameView game = Game.play();
        int colour = game.m_ballInd;
        TrapView block = Program.liveBlocks()[Play.find(b => b.getColor() != colour)];
        int before = block.getColor();
        Play.shootAt(Program.liveBlocks().IndexOf(block));
        // The hit block keeps its colour at first and takes the ball's colour, along with its
        // animal, half a second later.
        Assert.False(block.m_isDel);
        Assert.Equal(before, block.getColor());
        Host.Run(0.5f);
        Assert.Equal(colour, block.getColor());
        Assert.Equal(colour, block.m_TrapAnimalView.m_ind);

        // A block broken before its new model comes gets none.
        block = Program.liveBlocks()[Play.find(b => b.getColor() != game.m_ballInd)];
        // The block is hit, and 0.35 s later hit again with a rainbow ball that breaks it before
        // its new animal arrives. No animal may be left without a block.
        Play.shootAt(Program.liveBlocks().IndexOf(block));
        Host.Run(0.35f);
        Game.cmd("click MainGameView.clickColorTool");
        Play.shootAt(Program.liveBlocks().IndexOf(block));
        Host.Run(0.5f);
        Assert.All(Host.Find<TrapAnimalView>(), a => Assert.NotNull(a.GetComponentInParent<TrapView>()));
    }

    [Fact]
    public void aDragTurnsTheRigAndClosesTheHintsATapShoots()
    {
        MainGameView game = Game.play();
        Assert.True(game.m_touchTipsL.gameObject.activeSelf);
        // A drag of 180 turns the rig 90 degrees without firing. A drag of 15 leaves the angle
        // alone and fires one ball, as a tap does.
        Game.cmd("drag 180");
        Assert.Equal(90, game.m_cameraBg.localEulerAngles.y, 3);
        Assert.False(game.m_touchTipsL.gameObject.activeSelf);
        Assert.False(game.m_touchTipsR.gameObject.activeSelf);
        Assert.Empty(game.m_ballRunBg.GetComponentsInChildren<BallView>());
        Game.cmd("drag 15");
        Assert.Equal(90, game.m_cameraBg.localEulerAngles.y, 3);
        Assert.Single(game.m_ballRunBg.GetComponentsInChildren<BallView>());
    }

    [Fact]
    public void changeBallSwapsTheLoadedAndNextBalls()
    {
        MainGameView game = Game.play();
        GameObject now = game.getBallObj();
        BallView next = game.m_ballBg.GetComponentsInChildren<BallView>().First(b => b.transform.parent.gameObject != now);
        // After the swap, the next ball's holder is the loaded one at the origin, and the old ball
        // sits at local x 1.
        Game.cmd("click MainGameView.changeBall");
        Host.Run(0.5f);
        Assert.Same(next.transform.parent.gameObject, game.getBallObj());
        Assert.Equal(next.m_colorInd, game.m_ballInd);
        Assert.Equal(new Vector3(0, 0, 0), next.transform.parent.localPosition);
        Assert.Equal(new Vector3(1, 0, 0), now.transform.localPosition);
    }

    [Fact]
    public void theBombIsFreeThenNeedsAnAdAndItsHitRemovesTheBlock()
    {
        MainGameView game = Game.menu().m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        // A click before any ball is loaded does nothing, and the free count stays at 1.
        Game.cmd("click MainGameView.clickConTool");
        Assert.Equal(1, GameManager.Instance.m_UserInfo.m_tool1Nums);
        Host.Run(1);
        Game.cmd("click MainGameView.clickConTool");
        // With a ball loaded, the click uses the free bomb, saves 0 and arms the ball.
        Assert.Equal(0, new GameManager().m_UserInfo.m_tool1Nums);
        Assert.True(game.getBallObj().GetComponentInChildren<BallView>().m_isBump);
        TrapView block = Program.liveBlocks()[0];
        string android = Game.android(() => Play.shootAt(0));
        Assert.True(block == null);
        Assert.Contains("playShock(100)", android);
        Assert.Contains(Program.liveBlocks(), b => b.GetComponent<Rigidbody>().velocity.magnitude > 0);

        Host.Run(0.5f);
        // With no free bombs and no ad ready the click does nothing. With an ad ready it shows
        // rewarded ad 3 and arms the ball.
        AndroidJavaObject.adsReady = false;
        Game.cmd("click MainGameView.clickConTool");
        Assert.False(game.getBallObj().GetComponentInChildren<BallView>().m_isBump);
        AndroidJavaObject.adsReady = true;
        Assert.Contains("showRwAd(3)", Game.android(() => Game.cmd("click MainGameView.clickConTool")));
        Assert.True(game.getBallObj().GetComponentInChildren<BallView>().m_isBump);
    }

    [Fact]
    public void theRainbowGivesFiveSecondsOfFreeBallsThatClearAChain()
    {
        MainGameView game = Game.menu().m_MainGameView;
        Game.cmd("click MainMenuView.clickStartMissGame");
        Game.cmd("click MainGameView.clickColorTool");
        Assert.Equal(1, GameManager.Instance.m_UserInfo.m_tool2Nums);
        Host.Run(1);
        // The rainbow shows its timer image and makes the loaded ball a colour ball.
        Game.cmd("click MainGameView.clickColorTool");
        Assert.True(game.m_rEndImg.gameObject.activeSelf);
        Assert.True(game.getBallObj().GetComponentInChildren<BallView>().m_isColor);
        // The target is a block of another colour in a chain of two or more. The whole chain
        // breaks, and the count of 19 shows the shot spent no ball.
        TrapView block = Program.liveBlocks().First(b => b.getColor() != game.m_ballInd && Play.chain(b).Count > 1);
        List<TrapView> chain = Play.chain(block);
        Play.shootAt(Program.liveBlocks().IndexOf(block));
        Assert.All(chain, b => Assert.True(b.m_isDel));
        Assert.Equal(19, GameManager.Instance.m_ballNum);
        Host.Run(2.5f);
        // At 2.5 s into the five seconds, the timer reads 2.5s.
        Assert.Equal("2.5s", game.m_rEndTImeTxt.text);
        Assert.True(game.getBallObj().GetComponentInChildren<BallView>().m_isColor);

        // A second click at 2.5 s restarts the five seconds: the run is still on 4 s later and
        // over 1 s after that.
        Game.cmd("click MainGameView.clickColorTool");
        Host.Run(4);
        Assert.True(game.m_isConShoot);
        Host.Run(1);
        Assert.False(game.m_isConShoot);
        Assert.False(game.m_rEndImg.gameObject.activeSelf);
    }
}

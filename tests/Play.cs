using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps of play, as a player gives them to the start.
/// </summary>
public static class Play
{
    public static Text[] labels(MainGameView game)
    {
        return new[] { game.m_animaNum1, game.m_animaNum2, game.m_animaNum3, game.m_animaNum4, game.m_animaNum5, game.m_animaNum6 };
    }

    // The number of the first live block that matches, for `hit`.
    public static int find(System.Predicate<TrapView> match)
    {
        return Program.liveBlocks().FindIndex(match);
    }

    // The touching blocks of one colour that a break of this block reaches, from their places in
    // the floor's ring: neighbours stand 30 degrees apart.
    public static List<TrapView> chain(TrapView block)
    {
        List<TrapView> found = new List<TrapView> { block };
        List<TrapView> live = Program.liveBlocks();
        for (int i = 0; i < found.Count; i++)
        {
            foreach (TrapView next in live)
            {
                double apart = System.Math.IEEERemainder(place(next) - place(found[i]), 360);
                if (next.transform.parent == block.transform.parent && System.Math.Abs(System.Math.Abs(apart) - 30) < 1
                    && next.getColor() == block.getColor() && !found.Contains(next))
                {
                    found.Add(next);
                }
            }
        }
        return found;
    }

    private static double place(TrapView block)
    {
        return System.Math.Atan2(block.transform.localPosition.z, block.transform.localPosition.x) * 180 / System.Math.PI;
    }

    // Fires the loaded ball and lands it on live block n.
    public static void shootAt(int n)
    {
        Game.cmd("tap 360 640");
        Game.cmd("hit " + n);
    }

    public static MainGameView winLevel(MainMenuView menu)
    {
        Game.cmd("click MainMenuView.clickStartMissGame");
        return win(menu.m_MainGameView);
    }

    // Meets every target of the level just started: one hit of the ball's colour, then the breaks
    // that the blocks report.
    public static MainGameView win(MainGameView game)
    {
        Host.Run(1);
        shootAt(find(b => b.getColor() == game.m_ballInd));
        Text[] texts = labels(game);
        for (int colour = 0; colour < 6; colour++)
        {
            if (texts[colour].gameObject.activeInHierarchy)
            {
                string[] count = texts[colour].text.Split('/');
                for (int i = int.Parse(count[0]); i < int.Parse(count[1]); i++)
                {
                    game.breakTrap(colour);
                }
            }
        }
        return game;
    }

    // Fires every ball of the level just started.
    public static MainGameView fail(MainGameView game)
    {
        Host.Run(1);
        while (game.getBallObj() != null)
        {
            Game.cmd("tap 360 640");
            Host.Run(0.35f);
        }
        return game;
    }
}

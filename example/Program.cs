/*
 * Drives the game from typed lines. It builds the loading scene, runs one frame and prints the
 * screen. Then, for each non-blank line, it echoes the line, runs it through run and prints either
 * run's error text or, when run returns null, a fresh screen. run turns words into calls on the
 * registered views: handlers invoked by reflection, touch sequences on MainGameView, moved
 * positions for contacts, key presses and elapsed time. It steps one frame after most commands.
 * hit, fall and screen all number blocks through liveBlocks, so the numbers typed match the
 * numbers printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: stands in for the engine's player. It opens the game, reads typed commands, one a
/// line, delivers them as the engine would (button presses, touches, contacts, keys, time) and after
/// each prints what the screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Letters for colour indexes 0 to 5, so colour index 2 prints as C.
    /// </summary>
    private const string COLOURS = "ABCDEF";

    public static void Main()
    {
        // Invariant culture makes float.Parse accept 0.5 and makes screen print numbers with a
        // dot, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.start();
        Host.Frame();
        Console.WriteLine(screen());
        string line;
        // Input ends at end of stream or at a line that reads quit once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try
            {
                // RemoveEmptyEntries lets repeated spaces separate words. The screen is built
                // inside the try only when run returns null, meaning the command ran.
                Console.WriteLine(run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)) ?? screen());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // A missing word, such as tap with no Y (words[2] out of range), or a number that
                // does not parse, prints the command list that run gives for any unknown word such
                // as help.
                Console.WriteLine(run(new[] { "help" }));
            }
        }
    }

    /// <summary>
    /// Runs one command; returns an error text, or null when it ran.
    /// </summary>
    public static string run(string[] words)
    {
        // Null until the main game scene has woken MainMenuView; tap, drag and hit test for it
        // before use.
        MainGameView game = MainMenuView.m_this != null ? MainMenuView.m_this.m_MainGameView : null;
        switch (words[0])
        {
            case "click":
                // "click ShopView.clickClose" splits into the registered view key, which is the
                // class name, and the handler name; anything without exactly one dot is refused.
                string[] parts = words.Length > 1 ? words[1].Split('.') : new string[0];
                if (parts.Length != 2 || !Scenes.m_views.TryGetValue(parts[0], out MonoBehaviour view))
                {
                    return "no such view: click VIEW.METHOD [N]";
                }
                // GetMethod with only a name finds public methods, so a non-public handler reports
                // no such handler.
                MethodInfo method = view.GetType().GetMethod(parts[1]);
                if (method == null)
                {
                    return "no such handler: " + words[1];
                }
                // Each parameter takes the next typed word as an int, so "click V.M 3" passes 3 to
                // the first parameter; parameters past the typed words take their declared
                // default.
                object[] args = method.GetParameters().Select((p, i) => words.Length > 2 + i ? (object)int.Parse(words[2 + i]) : p.DefaultValue).ToArray();
                method.Invoke(view, args);
                break;
            case "tap":
            case "drag":
                if (game == null || !game.gameObject.activeInHierarchy)
                {
                    return "the play area is not shown";
                }
                // A tap presses at the typed screen point; a drag presses at the screen centre and
                // moves by DX along x (left when negative) before the click.
                bool isTap = words[0] == "tap";
                Input.mousePosition = isTap ? new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
                // The order enter, move (drag only), click, exit follows one touch from press to
                // release.
                game.onTouchEnter();
                if (!isTap)
                {
                    Input.mousePosition += new Vector3(float.Parse(words[1]), 0, 0);
                    game.onTouchMove();
                }
                game.onTouchClick();
                game.onTouchExit();
                break;
            case "hit":
            case "fall":
                // Block numbers index liveBlocks, the same list screen prints; fall needs no ball
                // in flight.
                List<TrapView> blocks = liveBlocks();
                // The last ball under m_ballRunBg is taken as the one in flight.
                BallView ball = game == null ? null : game.m_ballRunBg.GetComponentsInChildren<BallView>().LastOrDefault();
                int n = int.Parse(words[1]);
                if (words[0] == "hit" && ball == null)
                {
                    return "no ball in flight";
                }
                if (n < 0 || n >= blocks.Count)
                {
                    return "no live block " + n;
                }
                // The physics engine's part: the ball lands on the block, or the block on the ground.
                if (words[0] == "hit")
                {
                    // The ball's parent moves to the block centre, where the ball meets only that
                    // block's wall trigger; the contact is found by the frame run at the end of
                    // this method.
                    ball.transform.parent.position = blocks[n].transform.position;
                }
                else
                {
                    // The block is put on the ground object, the first PlantView found.
                    blocks[n].transform.position = Host.Find<PlantView>()[0].transform.position;
                }
                break;
            // Only escape is known; any other key word falls to the command list.
            case "key" when words.Length > 1 && words[1] == "escape":
                Host.PressKey(KeyCode.Escape);
                break;
            case "wait":
                // wait returns before the frame below, leaving all time stepping to Host.Run.
                Host.Run(float.Parse(words[1]));
                return null;
            default:
                return "commands: click VIEW.METHOD [N], tap X Y, drag DX, hit N, fall N, key escape, wait S, quit";
        }
        // One frame after each other command lets its effects show before the screen is printed.
        Host.Frame();
        return null;
    }

    /// <summary>
    /// The live blocks of the tower, numbered as `hit` and `fall` take them.
    /// </summary>
    public static List<TrapView> liveBlocks()
    {
        List<TrapView> list = new List<TrapView>();
        if (MainMenuView.m_this != null)
        {
            // Blocks come in hierarchy order under m_trapBg, which screen relies on to group them
            // by floor.
            foreach (TrapView block in MainMenuView.m_this.m_trapBg.GetComponentsInChildren<TrapView>())
            {
                // A block counts while not marked deleted and while its animal, if it has one, is
                // active. Skipping a block shifts the numbers of all later blocks down by one.
                if (!block.m_isDel && (block.m_TrapAnimalView == null || block.m_TrapAnimalView.gameObject.activeSelf))
                {
                    list.Add(block);
                }
            }
        }
        return list;
    }

    public static string screen()
    {
        // Lists one line per active registered view with its child names, then the loading
        // percent, all non-empty texts and, in the main game, the camera, balls and numbered live
        // blocks.
        StringBuilder sb = new StringBuilder();
        foreach (MonoBehaviour view in Scenes.m_views.Values.Where(v => v != null && v.gameObject.activeInHierarchy))
        {
            sb.Append("[" + view.GetType().Name + "]");
            // Skip(1) drops the view's own transform, which GetComponentsInChildren returns first.
            foreach (Transform part in view.transform.GetComponentsInChildren<Transform>().Skip(1))
            {
                // Text objects are printed with their contents below, and children that are
                // registered views get their own line, so both are left out here.
                if (part.GetComponent<Text>() == null && !Scenes.m_views.ContainsValue(part.GetComponent<MonoBehaviour>()))
                {
                    sb.Append(" " + part.name);
                }
            }
            sb.AppendLine();
        }
        if (Scenes.m_views.TryGetValue("LoadView", out MonoBehaviour load) && load != null)
        {
            // A slider value from 0 to 1 prints as a whole percent, truncated: 0.456 prints 45%.
            sb.AppendLine("loading " + (int)(((LoadView)load).mSlider.value * 100) + "%");
        }
        List<string> texts = new List<string>();
        foreach (Text text in Scenes.m_canvas.GetComponentsInChildren<Text>())
        {
            if (text.text.Length > 0)
            {
                texts.Add(text.name + "=\"" + text.text.Replace("\n", " ") + "\"");
            }
        }
        sb.AppendLine("texts: " + string.Join("  ", texts));
        // Before the main game scene wakes, only views and texts are printed.
        if (MainMenuView.m_this == null)
        {
            return sb.ToString().TrimEnd();
        }
        MainGameView game = MainMenuView.m_this.m_MainGameView;
        // The music is found as the looping source, since PlayBGM is the one that sets loop.
        AudioSource music = Host.Find<AudioSource>().FirstOrDefault(a => a.loop);
        sb.AppendLine("camera y " + game.m_Camera.transform.localPosition.y.ToString("0.##") + ", rig turned " + game.m_cameraBg.localEulerAngles.y.ToString("0.#")
            + ", skybox " + RenderSettings.skybox + ", music " + (music != null && music.isPlaying ? music.clip.name : "off") + ", time x" + Time.timeScale);
        List<string> balls = new List<string>();
        GameObject loaded = game.getBallObj();
        // OrderBy on a bool puts false first, so the loaded ball leads the list.
        foreach (BallView ball in game.m_ballBg.GetComponentsInChildren<BallView>().OrderBy(b => b.transform.parent.gameObject != loaded))
        {
            balls.Add((ball.transform.parent.gameObject == loaded ? "loaded " : "next ") + describe(ball));
        }
        foreach (BallView ball in game.m_ballRunBg.GetComponentsInChildren<BallView>())
        {
            balls.Add("flying " + describe(ball) + " pushed " + ball.GetComponent<Rigidbody>().velocity);
        }
        sb.AppendLine("balls: " + string.Join(", ", balls));
        sb.Append("blocks:");
        TrapfloorView floor = null;
        int n = 0;
        foreach (TrapView block in liveBlocks())
        {
            TrapfloorView blockFloor = block.GetComponentInParent<TrapfloorView>();
            // A floor heading is printed whenever the floor changes between consecutive blocks; a
            // block under no floor shows floor -.
            if (blockFloor != floor)
            {
                floor = blockFloor;
                sb.Append("\n  floor " + (floor == null ? "-" : "" + floor.m_floorInd) + ":");
            }
            // A colour below 0 prints ?, so block 3 of colour 1 with a fire child prints "
            // 3:B(bomb)".
            sb.Append(" " + n++ + ":" + (block.getColor() < 0 ? "?" : "" + COLOURS[block.getColor()]) + tool(block));
        }
        return sb.ToString();
    }

    private static string describe(BallView ball)
    {
        // Flags add up, so colour 0 that is both bomb and rainbow prints "A bomb rainbow".
        return COLOURS[ball.m_colorInd] + (ball.m_isBump ? " bomb" : "") + (ball.m_isColor ? " rainbow" : "");
    }

    private static string tool(TrapView block)
    {
        // The block itself is included, and the first matching object decides; a block with both
        // effects shows whichever comes first in hierarchy order.
        foreach (Transform child in block.GetComponentsInChildren<Transform>())
        {
            if (child.name.StartsWith("Prefab/fx/fire"))
            {
                return "(bomb)";
            }
            if (child.name.StartsWith("Prefab/fx/lighting"))
            {
                return "(lightning)";
            }
        }
        return "";
    }
}

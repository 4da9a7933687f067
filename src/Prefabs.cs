using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the prefabs that the game loads, each under its Resources path, with the components, tags,
/// sizes and links that the code reads. Effects, textures, sprites, skyboxes and sounds are blank art.
/// </summary>
public static class Prefabs
{
    // The blocks of a floor stand in a ring of this radius, 30 degrees apart. A block's "wallfw"
    // trigger reaches its two neighbours in the ring and no further; a ball at a block's centre
    // meets only that block's "wall" trigger.
    private const float RING = 3;
    private const float BLOCK = 1.4f;
    private const float BLOCK_FW = 1.8f;
    private const float BALL = 0.4f;

    public static void register()
    {
        Host.RegisterPrefab("Prefab/Ball/bullet_01", makeBall());
        Host.RegisterPrefab("Prefab/MainGame/TrapGroup", makeTrapGroup());
        Host.RegisterPrefab("Prefab/MainGame/Trapfloor", makeFloor());
        string[] animals = { "TrapA", "TrapB", "TrapC", "TrapD", "TrapE", "TrapF" };
        for (int i = 0; i < animals.Length; i++)
        {
            Host.RegisterPrefab("Prefab/MainGame/" + animals[i], makeAnimal(animals[i], i));
        }
        Host.RegisterPrefab("Prefab/scoreEff", makeScoreEff());
        GameObject showText = new GameObject("ShowText");
        showText.AddComponent<Text>();
        Host.RegisterPrefab("Prefab/Ui/ShowText", showText);
    }

    private static GameObject makeChild(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    private static BoxCollider addTrigger(GameObject go, float width, float height)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, height, width);
        return box;
    }

    private static GameObject makeBall()
    {
        GameObject root = new GameObject("bullet_01");
        GameObject ball = makeChild("ball", root.transform);
        ball.tag = "ball";
        BallView view = ball.AddComponent<BallView>();
        view.m_MeshRenderer = ball.AddComponent<MeshRenderer>();
        Rigidbody body = ball.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        ball.AddComponent<SphereCollider>().radius = BALL;
        return root;
    }

    private static GameObject makeTrapGroup()
    {
        GameObject root = new GameObject("TrapGroup");
        root.AddComponent<TrapGroupView>().m_trapBg = makeChild("trapBg", root.transform).transform;
        return root;
    }

    // The floor's own trigger zone takes in its ring of blocks and none of the floors 4.5 above or
    // below it.
    private static GameObject makeFloor()
    {
        GameObject root = new GameObject("Trapfloor");
        root.AddComponent<TrapfloorView>();
        addTrigger(root, 2 * RING + BLOCK_FW, 2);
        for (int i = 0; i < 12; i++)
        {
            GameObject block = makeChild("Trap" + i, root.transform);
            double angle = i * System.Math.PI / 6;
            block.transform.localPosition = new Vector3(RING * (float)System.Math.Cos(angle), 0, RING * (float)System.Math.Sin(angle));
            block.tag = "wall";
            block.AddComponent<TrapView>();
            block.AddComponent<Rigidbody>().isKinematic = true;
            addTrigger(block, BLOCK, BLOCK);
            GameObject fw = makeChild("fw", block.transform);
            fw.transform.localPosition = Vector3.zero;
            fw.tag = "wallfw";
            fw.AddComponent<TrapViewfw>().m_TrapView = block.GetComponent<TrapView>();
            addTrigger(fw, BLOCK_FW, BLOCK_FW);
        }
        return root;
    }

    private static GameObject makeAnimal(string name, int ind)
    {
        GameObject root = new GameObject(name);
        TrapAnimalView view = root.AddComponent<TrapAnimalView>();
        view.m_ind = ind;
        view.m_Animator = root.AddComponent<Animator>();
        return root;
    }

    private static GameObject makeScoreEff()
    {
        GameObject root = new GameObject("scoreEff");
        ScoreTxtView view = root.AddComponent<ScoreTxtView>();
        view.m_txt = root.AddComponent<Text>();
        view.m_TextEffAnimation = root.AddComponent<TextEffAnimation>();
        return root;
    }
}

using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the start: what the engine would load from the scene files. It registers the
/// prefabs and the "MainGame" scene and opens the loading scene. The scenes' objects are made here in
/// code; each view's unset object fields get a fresh child object of their type.
/// </summary>
public static class Scenes
{
    // The views of the open scene by class name, for the typed commands.
    public static readonly Dictionary<string, MonoBehaviour> m_views = new Dictionary<string, MonoBehaviour>();
    public static Transform m_canvas;

    public static void start()
    {
        Prefabs.register();
        Host.RegisterScene("MainGame", buildMainGame);
        buildLoad();
    }

    public static void buildLoad()
    {
        m_views.Clear();
        m_canvas = new GameObject("Canvas").transform;
        LoadView load = view<LoadView>("LoadView", m_canvas);
        load.mSlider = child("mSlider", load.transform).AddComponent<Slider>();
        load.gameObject.SetActive(true);
    }

    public static void buildMainGame()
    {
        m_views.Clear();
        m_canvas = new GameObject("Canvas").transform;

        // The 3D roots, outside the UI panels.
        Transform cameraBg = new GameObject("m_cameraBg").transform;
        Camera camera = child("m_Camera", cameraBg).AddComponent<Camera>();
        Transform trapBg = new GameObject("m_trapBg").transform;
        Transform ballBg = new GameObject("m_ballBg").transform;
        ballBg.localPosition = new Vector3(0, 0, -15);
        Transform ballRunBg = new GameObject("m_ballRunBg").transform;
        Transform effBg = new GameObject("m_effBg").transform;
        GameObject ground = new GameObject("ground");
        ground.transform.localPosition = new Vector3(0, -1000, 0);
        ground.AddComponent<PlantView>();
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.isTrigger = true;
        groundBox.size = new Vector3(200, 2, 200);

        MainMenuView menu = view<MainMenuView>("MainMenuView", m_canvas);
        MainGameView game = view<MainGameView>("MainGameView", m_canvas);
        ShopView shop = view<ShopView>("ShopView", m_canvas);
        SkipView skip = view<SkipView>("SkipView", m_canvas);
        WinView win = view<WinView>("WinView", m_canvas);
        FailView fail = view<FailView>("FailView", m_canvas);
        SysView sys = view<SysView>("SysView", m_canvas);
        PublicView pub = view<PublicView>("PublicView", m_canvas);
        LoadingView loading = view<LoadingView>("LoadingView", m_canvas);
        loading.gameObject.AddComponent<Image>();

        menu.m_MainGameView = game;
        menu.m_ShopView = shop;
        menu.m_PublicView = pub;
        menu.m_LoadingView = loading;
        menu.m_skipView = skip;
        menu.m_trapBg = trapBg;
        menu.m_sysBtnBg = sys.transform;
        // The settings buttons and their off marks sit on the settings panel.
        menu.m_sharkBtn = child("m_sharkBtn", sys.transform).AddComponent<Image>();
        menu.m_soundBtn = child("m_soundBtn", sys.transform).AddComponent<Image>();
        menu.m_sharkOffBtn = child("m_sharkOffBtn", sys.transform).AddComponent<Image>();
        menu.m_soundOffBtn = child("m_soundOffBtn", sys.transform).AddComponent<Image>();

        game.m_trapBg = trapBg;
        game.m_cameraBg = cameraBg;
        game.m_Camera = camera;
        game.m_ballBg = ballBg;
        game.m_ballRunBg = ballRunBg;
        game.m_effBg = effBg;
        game.m_FailView = fail;
        game.m_WinView = win;
        // The corners of a 720x1280 play area.
        game.m_sizePos1 = child("m_sizePos1", m_canvas).transform;
        game.m_sizePos1.localPosition = new Vector3(-360, 640, 0);
        game.m_sizePos2 = child("m_sizePos2", m_canvas).transform;
        game.m_sizePos2.localPosition = new Vector3(360, -640, 0);

        foreach (MonoBehaviour v in m_views.Values)
        {
            fill(v);
        }
        // Parts that show and hide with the part they sit on.
        for (int i = 1; i <= 6; i++)
        {
            nest(game, "m_animaNum" + i, "m_animabg" + i);
            nest(game, "m_animafg" + i, "m_animabg" + i);
        }
        for (int i = 1; i <= 2; i++)
        {
            nest(game, "m_adLogo" + i, "m_btnTool" + i);
            nest(game, "m_toolNumbg" + i, "m_btnTool" + i);
            nest(game, "m_toolNumtxt" + i, "m_toolNumbg" + i);
        }
        nest(game, "m_nowLvTxt", "m_lvBg");
        nest(game, "m_rEndTImeTxt", "m_rEndImg");
        nest(game, "m_timeSp", "m_timeBg");
        game.m_touchTipsL.gameObject.SetActive(false);
        game.m_touchTipsR.gameObject.SetActive(false);
        game.m_rEndImg.gameObject.SetActive(false);
        pub.m_dtips.gameObject.SetActive(false);

        foreach (MonoBehaviour v in new MonoBehaviour[] { menu, pub, loading })
        {
            v.gameObject.SetActive(true);
        }
    }

    // A view is made inactive, so that it wakes only once its fields are set.
    private static T view<T>(string name, Transform parent) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        T v = go.AddComponent<T>();
        m_views[typeof(T).Name] = v;
        return v;
    }

    private static GameObject child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    private static void nest(MonoBehaviour v, string child, string parent)
    {
        Component part = (Component)v.GetType().GetField(child).GetValue(v);
        part.transform.SetParent(((Component)v.GetType().GetField(parent).GetValue(v)).transform);
    }

    private static readonly MethodInfo m_addComponent = typeof(GameObject).GetMethod("AddComponent");

    // Each unset engine-typed field gets a fresh child object named after the field.
    private static void fill(MonoBehaviour v)
    {
        foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.Assembly != typeof(Component).Assembly || f.GetValue(v) != null)
            {
                continue;
            }
            GameObject go = child(f.Name, v.transform);
            f.SetValue(v, f.FieldType == typeof(Transform) ? go.transform : m_addComponent.MakeGenericMethod(f.FieldType).Invoke(go, null));
        }
    }
}

using Engine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Saved progress, tips, floating text, the text gradient, the layer and particle helpers, and
/// the rules of GameManager under them.
/// </summary>
public class CoreTests
{
    [Fact]
    public void progressSavedByOnPauseIsReadBackByANewGameManager()
    {
        // After a reset the player is on level 1 and owns only the first of the four skins.
        Game.reset();
        UserInfo info = GameManager.Instance.m_UserInfo;
        Assert.Equal(1, info.m_missInd);
        Assert.Equal(new[] { 1, 0, 0, 0 }, info.m_skinInfos);
        info.m_missInd = 7;
        info.m_hightSrc = 42;
        info.m_tool1Nums = 3;
        info.m_skinInfos[2] = 1;
        info.m_skinInd = 2;
        info.SoundState = false;
        info.m_stepInd = 1;
        GameManager.Instance.OnPause();

        PlayerPrefs.filePath = PlayerPrefs.filePath;
        // A new GameManager rather than Instance, so these values can only have come from what
        // OnPause stored.
        UserInfo read = new GameManager().m_UserInfo;
        Assert.Equal(7, read.m_missInd);
        Assert.Equal(42, read.m_hightSrc);
        Assert.Equal(3, read.m_tool1Nums);
        Assert.Equal(new[] { 1, 0, 1, 0 }, read.m_skinInfos);
        Assert.Equal(2, read.m_skinInd);
        Assert.False(read.SoundState);
        Assert.Equal(1, read.m_stepInd);
    }

    [Fact]
    public void addToolsRefusesToGoBelowZeroAndChangesNothing()
    {
        Game.reset();
        GameManager gm = GameManager.Instance;
        // Reset leaves one bomb. The first -1 brings it to zero, and the second is refused with
        // the count unchanged.
        Assert.True(gm.AddTools(0, -1));
        Assert.Equal(0, gm.m_UserInfo.m_tool1Nums);
        Assert.False(gm.AddTools(0, -1));
        Assert.Equal(0, gm.m_UserInfo.m_tool1Nums);
        // Index 1 is the second tool, which also starts at one: 1 + 2 = 3.
        Assert.True(gm.AddTools(1, 2));
        Assert.Equal(3, gm.m_UserInfo.m_tool2Nums);
        // The change is stored at once, without OnPause.
        Assert.Equal(0, new GameManager().m_UserInfo.m_tool1Nums);
    }

    [Fact]
    public void aColourRemovedIsNoLongerDealt()
    {
        Game.menu();
        // Colours run from 0 to 5, so only 1, 2, 4 and 5 may still come out.
        GameManager.Instance.removeColorInd(0);
        GameManager.Instance.removeColorInd(3);
        for (int i = 0; i < 200; i++)
        {
            int colour = GameManager.Instance.getColorInd();
            Assert.InRange(colour, 0, 5);
            Assert.NotEqual(0, colour);
            Assert.NotEqual(3, colour);
        }
    }

    [Fact]
    public void publicViewShowsAndHidesItsTipsUntilDestroyed()
    {
        Game.reset();
        PublicView view = new GameObject("PublicView").AddComponent<PublicView>();
        view.m_dtips = new GameObject("tips").transform;
        view.m_dtips.gameObject.SetActive(false);
        Host.Frame();

        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsShow");
        Assert.True(view.m_dtips.gameObject.activeSelf);
        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsHide");
        Assert.False(view.m_dtips.gameObject.activeSelf);

        // Once destroyed, the view no longer answers the tip events.
        Object.Destroy(view.gameObject);
        Host.Frame();
        EventsMgr.Instance.DispatchEvent("Diamond_FreeTipsShow");
        Assert.False(view.m_dtips.gameObject.activeSelf);
    }

    [Fact]
    public void showTextPutsATextUnderTheParent()
    {
        Game.menu();
        Transform parent = new GameObject("parent").transform;
        parent.localPosition = new Vector3(10, 0, 0);
        UiUtil.Instance.ShowText(parent, new Vector3(5, 6, 0), "Great", Color.black, 30);

        Text text = parent.GetChild(0).GetComponent<Text>();
        Assert.Equal("Great", text.text);
        Assert.Equal(30, text.fontSize);
        Assert.Equal(Color.black, text.color);
        // The position given is in world space: with the parent at x = 10, a world x of 5 is a
        // local x of -5.
        Assert.Equal(new Vector3(5, 6, 0), text.transform.position);
        Assert.Equal(new Vector3(-5, 6, 0), text.transform.localPosition);
    }

    [Fact]
    public void textGradientColoursFromBottomToTop()
    {
        Game.reset();
        UICustomTextGradient gradient = new GameObject("text").AddComponent<UICustomTextGradient>();
        gradient.bottomColor = new Color32(0, 0, 0, 255);
        gradient.topColor = new Color32(200, 100, 0, 255);
        VertexHelper vh = new VertexHelper();
        // Vertices 0 and 3 sit at the bottom (y = 0), and 1 and 2 at the top (y = 40).
        foreach (float y in new[] { 0f, 40f, 40f, 0f })
        {
            vh.AddVert(new UIVertex { position = new Vector3(0, y, 0) });
        }
        gradient.ModifyMesh(vh);

        UIVertex v = new UIVertex();
        vh.PopulateUIVertex(ref v, 0);
        Assert.Equal(gradient.bottomColor, v.color);
        vh.PopulateUIVertex(ref v, 1);
        Assert.Equal(gradient.topColor, v.color);
    }

    [Fact]
    public void helpersPinLayersAndParticlesEachFrame()
    {
        Game.reset();
        UpdateLayer layer = new GameObject("layer").AddComponent<UpdateLayer>();
        GameObject child = new GameObject("child");
        child.layer = 9;
        child.transform.SetParent(layer.transform);
        // Unity's built-in UI layer is 5. The holder and each child are set to it, whatever layer
        // they had.
        layer.m_layer = "UI";

        UpdatePartical partical = new GameObject("fx").AddComponent<UpdatePartical>();
        GameObject ps = new GameObject("ps");
        ps.AddComponent<ParticleSystem>();
        ps.transform.SetParent(partical.transform);
        GameObject plain = new GameObject("plain");
        plain.transform.SetParent(partical.transform);
        plain.transform.localPosition = new Vector3(1, 2, 3);
        Host.Frame();

        Assert.Equal(5, child.layer);
        Assert.Equal(5, layer.gameObject.layer);
        // Only children with a ParticleSystem are moved to z = -200 and scaled by 5; the others
        // keep their place.
        Assert.Equal(new Vector3(0, 0, -200), ps.transform.localPosition);
        Assert.Equal(new Vector3(5, 5, 5), ps.transform.localScale);
        Assert.Equal(new Vector3(1, 2, 3), plain.transform.localPosition);
    }
}

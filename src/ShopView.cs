/*
 * Runs the skin shop panel. showView activates it, rebuilds each of the four slots from
 * GameManager's user info, and pops the content in with a scale tween. Each slot shows exactly one
 * state: in use, selectable, or locked with its level text. Choosing a slot stores the index and
 * asks MainMenuView to change the skybox, while unlocking goes through a rewarded ad whose success
 * callback marks the skin and redraws the slots. Escape or clickBack hides the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopView : MonoBehaviour
{
    public Text m_text1;
    public Text m_text2;
    public Text m_text3;
    public Text m_text4;
    public Transform m_useing1;
    public Transform m_useing2;
    public Transform m_useing3;
    public Transform m_useing4;
    public Transform m_slting1;
    public Transform m_slting2;
    public Transform m_slting3;
    public Transform m_slting4;
    public Transform m_lockBg1;
    public Transform m_lockBg2;
    public Transform m_lockBg3;
    public Transform m_lockBg4;
    public Transform m_obj;

    void Start()
    {
        // Hooks this panel into ScrollViewListener's static page-change callback; ChangePage does
        // nothing with the page number.
        ScrollViewListener.OnPageChange = ChangePage;
    }

    public void showView()
    {
        this.transform.gameObject.SetActive(true);
        initInd();
        WinDoScale();
    }

    public void WinDoScale()
    {
        Vector3 targetScale = new Vector3(1f, 1f, 1f);
        float aniDuration = 0.3f;
        // Starting from 0.01 scale each time makes the pop-in replay on every showView,
        // overshooting slightly before settling at 1 over 0.3 s.
        m_obj.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        m_obj.DOScale(targetScale, aniDuration).SetEase(Ease.OutBack);
    }

    public void clickBack()
    {
        this.transform.gameObject.SetActive(false);
    }

    public void ChangePage(int page)
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickBack();
        }
    }

    public void initInd()
    {
        // Everything is hidden first, so the checks below turn on exactly one state per slot.
        m_text1.gameObject.SetActive(false);
        m_text2.gameObject.SetActive(false);
        m_text3.gameObject.SetActive(false);
        m_text4.gameObject.SetActive(false);
        
        m_useing1.gameObject.SetActive(false);
        m_useing2.gameObject.SetActive(false);
        m_useing3.gameObject.SetActive(false);
        m_useing4.gameObject.SetActive(false);
        
        m_slting1.gameObject.SetActive(false);
        m_slting2.gameObject.SetActive(false);
        m_slting3.gameObject.SetActive(false);
        m_slting4.gameObject.SetActive(false);
        
        m_lockBg1.gameObject.SetActive(false);
        m_lockBg2.gameObject.SetActive(false);
        m_lockBg3.gameObject.SetActive(false);
        m_lockBg4.gameObject.SetActive(false);
        
        // In-use takes priority over unlocked. For example, with m_skinInd 2 and m_skinInfos
        // {1,0,1,0}, slot 1 is selectable, slot 2 is locked at Lv 5, slot 3 is in use and slot 4
        // is locked at Lv 20.
        if (GameManager.Instance.m_UserInfo.m_skinInd == 0)
        {
            m_useing1.gameObject.SetActive(true);
        }
        else if(GameManager.Instance.m_UserInfo.m_skinInfos[0] == 1)
        {
            m_slting1.gameObject.SetActive(true);
        }
        else
        {
            m_text1.gameObject.SetActive(true);
            m_text1.text = "Lv 5 Unlock";
            m_lockBg1.gameObject.SetActive(true);
        }
        if (GameManager.Instance.m_UserInfo.m_skinInd == 1)
        {
            m_useing2.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInfos[1] == 1)
        {
            m_slting2.gameObject.SetActive(true);
        }
        else
        {
            m_text2.gameObject.SetActive(true);
            m_text2.text = "Lv 5 Unlock";
            m_lockBg2.gameObject.SetActive(true);
        }
        if (GameManager.Instance.m_UserInfo.m_skinInd == 2)
        {
            m_useing3.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInfos[2] == 1)
        {
            m_slting3.gameObject.SetActive(true);
        }
        else
        {
            m_text3.gameObject.SetActive(true);
            m_text3.text = "Lv 10 Unlock";
            m_lockBg3.gameObject.SetActive(true);
        }
        if (GameManager.Instance.m_UserInfo.m_skinInd == 3)
        {
            m_useing4.gameObject.SetActive(true);
        }
        else if (GameManager.Instance.m_UserInfo.m_skinInfos[3] == 1)
        {
            m_slting4.gameObject.SetActive(true);
        }
        else
        {
            m_text4.gameObject.SetActive(true);
            m_text4.text = "Lv 20 Unlock";
            m_lockBg4.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the choice, updates the skybox through MainMenuView.m_this, then redraws so the
    /// in-use marker moves to the new slot.
    /// </summary>
    public void selectInd(int ind)
    {
        GameManager.Instance.m_UserInfo.m_skinInd = ind;
        MainMenuView.m_this.changeView();
        initInd();
    }

    public void buyInd(int ind)
    {
        // Only the first callback changes any state, by marking skin ind as unlocked and showing
        // it in its slot. The other two callbacks are empty.
        ControlsBase<AdControl>.Instance.ShowRwAd("3", () =>
            {
                ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "场景激励" + ind);
                // ind indexes m_skinInfos directly, so it must fall within that array.
                GameManager.Instance.m_UserInfo.m_skinInfos[ind] = 1;
                GameManager.Instance.OnPause();
                initInd();

            }, () =>
            {

            }, () =>
            {

            });
    }
}

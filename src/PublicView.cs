/*
 * Shows or hides the diamond tips panel in response to named events from EventsMgr. Listeners
 * attach in Start and detach in OnDestroy under the same three names and handlers; the refresh
 * event is received but changes nothing.
 */
using System;
using Engine;
using UnityEngine;

public class PublicView : MonoBehaviour
{
    public Transform m_dtips;

    void Start()
    {
        InitEventListener();
    }

    void OnDestroy()
    {
        RemoveEventListener();
    }

    void Update()
    {
    }

    private void reflushDiamond(System.Object data)
    {
    }

    private void showDiamondTips(System.Object data)
    {
        m_dtips.gameObject.SetActive(true);
    }

    private void hideDiamondTips(System.Object data)
    {
        m_dtips.gameObject.SetActive(false);
    }

    #region Event

    public void InitEventListener()
    {
        EventsMgr.Instance.AttachEvent("Diamond_Reflush", new EventsMgr.CommonEvent(this.reflushDiamond));
        EventsMgr.Instance.AttachEvent("Diamond_FreeTipsShow", new EventsMgr.CommonEvent(this.showDiamondTips));
        EventsMgr.Instance.AttachEvent("Diamond_FreeTipsHide", new EventsMgr.CommonEvent(this.hideDiamondTips));
    }

    private void RemoveEventListener()
    {
        // Detaching with the same names and methods pairs each call with an AttachEvent in
        // InitEventListener.
        EventsMgr.Instance.DetachEvent("Diamond_Reflush", new EventsMgr.CommonEvent(this.reflushDiamond));
        EventsMgr.Instance.DetachEvent("Diamond_FreeTipsShow", new EventsMgr.CommonEvent(this.showDiamondTips));
        EventsMgr.Instance.DetachEvent("Diamond_FreeTipsHide", new EventsMgr.CommonEvent(this.hideDiamondTips));
    }

    #endregion

}

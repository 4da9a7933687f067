/*
 * Drives the failure popup. showView resets the buttons, scales the panel in and starts a 5-second
 * fill countdown. After 2 s it shows the decline button, and after 5 s it swaps the save and
 * decline buttons for the reward and close buttons. It also draws the reward tool index. Both
 * rewarded ads act only in their first callback: one restarts the game and the other grants the
 * tool. Closing shows an interstitial on two of every three closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;

public class FailView : MonoBehaviour {

	public Transform m_obj;
	public Transform m_saveBtn;
	public Transform m_closeBtn;
	public Transform m_noBtn;
	public Transform m_rwBtn;
    public Image m_sp;
    public Image m_rwIcon;
    private int m_ind = 0;
    private int m_adInd = 0;

	// Use this for initialization
	void Start () {
		
	}

	public void showView()
	{
        m_noBtn.gameObject.SetActive(false);
        m_rwBtn.gameObject.SetActive(false);
		m_closeBtn.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		WinDoScale();
        m_saveBtn.gameObject.SetActive(true);
        m_sp.fillAmount = 1;
        // This fill runs over the same 5 s as the closeNo timer below.
        m_sp.DOFillAmount(0, 5);
        Invoke("saveEnd",2);
        Invoke("closeNo",5);
        AudioManager.PlayEffectAudio("lose", false);

        // 0 or 1 with equal chance. The same m_ind is the tool granted by clickReward.
        m_ind = Random.Range(0, 2);
        if(m_ind == 0)
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/boom_ball");
        }
        else
        {
            m_rwIcon.sprite = ResourcesLoad.Load<Sprite>("Texture/Ui/Game/Color_ball");
        }
        m_rwIcon.SetNativeSize();
	}

	public void WinDoScale()
	{
		Vector3 newScale = new Vector3(1,1,1);
		float moveTime = 0.3f;
		// Starting near zero lets OutBack overshoot slightly before settling at full scale in 0.3
		// s.
		m_obj.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		m_obj.DOScale(newScale,moveTime).SetEase(Ease.OutBack);
	}

    void saveEnd()
    {
        m_noBtn.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

	public void clickSave()
	{
        // The second and third callbacks are empty, so only the first one changes state.
        ControlsBase<AdControl>.Instance.ShowRwAd("5",()=>{
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools","复活");
			// Invoke keeps running on an inactive object. Cancelling stops the timers from
			// toggling buttons after the restart.
			CancelInvoke("saveEnd");
			CancelInvoke("closeNo");
			this.gameObject.SetActive(false);
			Singleton<GameManager>.Instance.reStartGame();
        },()=>{},()=>{});
	}

	public void showEnd()
	{
		CancelInvoke("clickClose");
		this.gameObject.SetActive(false);
		MainMenuView.m_this.m_MainGameView.clickBackNoAd();
	}

    public void closeNo()
    {
        // Also covers a manual call made before the 5-second timer fires.
        CancelInvoke("closeNo");
        m_noBtn.gameObject.SetActive(false);
        m_saveBtn.gameObject.SetActive(false);
        m_rwBtn.gameObject.SetActive(true);
		m_closeBtn.gameObject.SetActive(true);
    }

    public void clickReward()
    {
        ControlsBase<AdControl>.Instance.ShowRwAd("3",()=>{
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools","失败奖励");
            Singleton<GameManager>.Instance.AddTools(m_ind,1);
            this.gameObject.SetActive(false);
            Invoke("showEnd",0.1f);
        },()=>{},()=>{});
    }

    public  void clickClose()
    {
        // m_adInd persists across shows. Counts 0, 1, 2, 3 give no ad, ad, ad, no ad, so the first
        // close never shows one.
        if(m_adInd%3 == 1 || m_adInd%3 == 2)
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools","失败插屏");
            ControlsBase<AdControl>.Instance.ShowIntAd("4",()=>{ },()=>{ });
        }
        m_adInd++;
        Invoke("showEnd",0.1f);
    }
}

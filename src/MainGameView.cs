/*
 * Runs the in-level screen of a shoot-the-ball game: it builds the trap group, hands out coloured
 * balls one at a time, turns taps into launch forces, and tracks per-slot break targets until the
 * level is won or lost. initGameView resets everything and spawns a trap group. startGameView then
 * slides the HUD in and, after half a second, adds the first ball and sets m_isStartGame, which
 * clickShot requires. Each shot calls addBall, which promotes the preview ball and spawns a new
 * preview. breakTrap counts hits and calls endGameView(true) once every slot target is met;
 * running out of balls starts a three-second gameFail timer instead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static AndroidControl;

public class MainGameView : MonoBehaviour
{
    /// <summary>
    /// Hits counted so far for each of the six target slots; breakTrap increments these, and
    /// initGameView zeroes them.
    /// </summary>
    private int[] m_aniNum = new int[] { 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Required hit count per slot, filled by setFloors. A slot left at 0 counts as already met in
    /// the win check in breakTrap.
    /// </summary>
    private int[] m_aniNumMax = new int[] { 0, 0, 0, 0, 0, 0 };
    public Transform m_ballBg;
    public Transform m_ballRunBg;
    public Transform m_trapBg;
    public Transform m_cameraBg;
    public Transform m_effBg;
    public Transform m_lvBg;
    public FailView m_FailView;
    public Transform m_sizePos1;
    public Transform m_sizePos2;
    public WinView m_WinView;
    public Transform m_touchTipsL;
    public Transform m_touchTipsR;
    /// <summary>
    /// Resting Y positions that startGameView tweens the HUD to; initGameView first parks each
    /// element offscreen relative to these values.
    /// </summary>
    private float m_backPosY = -60;
    private float m_lvPosY = -65;
    private float m_leftBtnPosY = 200;
    private float m_rightBtnPosY = 200;
    public bool m_isEnd;
    /// <summary>
    /// The ball currently ready to fire; it is null before the first addBall and after the balls
    /// run out.
    /// </summary>
    private GameObject m_ballNow;
    /// <summary>
    /// The smaller preview ball shown beside the current one; it is null when only one ball is
    /// left.
    /// </summary>
    private GameObject m_ballNext;
    /// <summary>
    /// Colour index of m_ballNow. It is passed to the trap group's setActColor whenever the active
    /// ball changes.
    /// </summary>
    public int m_ballInd;
    /// <summary>
    /// Colour index queued for the next ball. addBall consumes it as the current colour and then
    /// asks the trap group for a fresh one.
    /// </summary>
    private int m_ballNextInd;

    public Camera m_Camera;

    public Image m_rEndImg;//彩色球限时使用
    public Text m_rEndTImeTxt;//彩色球限时文字

    public Transform m_timeBg;
    public Image m_timeSp;

    /// <summary>
    /// Set only inside startGameView's delayed callback; clickShot, clickBack and clickBackNoAd all
    /// refuse to act while it is false.
    /// </summary>
    private bool m_isStartGame;
    /// <summary>
    /// True while a ball-swap or promote animation runs. clickShot and changeBall both refuse to
    /// start during it.
    /// </summary>
    private bool m_isChange;
    public Text m_nowLvTxt;
    public Text m_ballNumTxt;
    public Image m_ballChangeSp;

    public bool m_isConShoot; // 开启狂射
    public bool m_isBumpShoot; // 开启爆破

    public Button m_btnTool1;
    public Image m_adLogo1;
    public Image m_toolNumbg1;
    public Text m_toolNumtxt1;

    public Button m_btnTool2;
    public Image m_adLogo2;
    public Image m_toolNumbg2;
    public Text m_toolNumtxt2;

    private string m_trapAddStr = "a1";

    public Transform m_animabg1;
    public Transform m_animabg2;
    public Transform m_animabg3;
    public Transform m_animabg4;
    public Transform m_animabg5;
    public Transform m_animabg6;

    public Transform m_animafg1;
    public Transform m_animafg2;
    public Transform m_animafg3;
    public Transform m_animafg4;
    public Transform m_animafg5;
    public Transform m_animafg6;

    public Text m_animaNum1;
    public Text m_animaNum2;
    public Text m_animaNum3;
    public Text m_animaNum4;
    public Text m_animaNum5;
    public Text m_animaNum6;

    public Sequence m_animaNumSequence1;
    public Sequence m_animaNumSequence2;
    public Sequence m_animaNumSequence3;
    public Sequence m_animaNumSequence4;
    public Sequence m_animaNumSequence5;
    public Sequence m_animaNumSequence6;

    Sequence m_cameraEff1;

    Sequence m_cameraEff2;
    private TrapGroupView m_TrapGroupView;

    public Transform m_backBtn;
    /// <summary>
    /// Target local Y for the camera, lowered by downCamera; the win explosion is also placed at
    /// this height.
    /// </summary>
    float m_moveY, m_movePY;

    void Start()
    {
        // Reparents the two screen-size reference markers under this view, so their local
        // positions can be compared directly in clickShot.
        m_sizePos2.SetParent(transform);
        m_sizePos1.SetParent(transform);
    }

    private void OnDisable()
    {
        // Stops the ad-availability polling that OnEnable starts, so it does not run while the
        // view is hidden.
        CancelInvoke("IsAdCatch");
    }

    private void OnEnable()
    {
        setBtnTp();
        // Redraws the tool buttons as if no ad were ready, then polls for a ready ad after 1
        // second and every 6 seconds after that.
        InvokeRepeating("IsAdCatch", 1f, 6f);
    }

    public void setTest()
    {
        m_TrapGroupView.testStart();
    }

    void IsAdCatch()
    {
        // Asks the Android side whether an ad is available and passes readyAd as the callback.
        // When readyAd runs, it redraws the tool buttons with adCatch set.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("isCatchAd", "", readyAd);
    }

    void readyAd()
    {
        setBtnTp(true);
    }

    /// <summary>
    /// Draws both tool buttons the same way. If the stored count is above zero, the button is
    /// enabled and shows the count badge. If the count is zero or less, the button is enabled with
    /// an ad logo only when adCatch is true, and is disabled otherwise. The count badge is hidden
    /// in both of those zero cases.
    /// </summary>
    public void setBtnTp(bool adCatch=false)
    {
        if (GameManager.Instance.m_UserInfo.m_tool1Nums <= 0)
        {
            if (adCatch)
            {
                m_btnTool1.interactable = true;
                m_adLogo1.gameObject.SetActive(true);
            }
            else
            {
                m_btnTool1.interactable = false;
                m_adLogo1.gameObject.SetActive(false);
            }
            m_toolNumbg1.gameObject.SetActive(false);
        }
        else
        {
            m_toolNumtxt1.text = "" + GameManager.Instance.m_UserInfo.m_tool1Nums;
            m_btnTool1.interactable = true;
            m_adLogo1.gameObject.SetActive(false);
            m_toolNumbg1.gameObject.SetActive(true);
        }

        if (GameManager.Instance.m_UserInfo.m_tool2Nums <= 0)
        {
            if (adCatch)
            {
                m_btnTool2.interactable = true;
                m_adLogo2.gameObject.SetActive(true);
            }
            else
            {
                m_btnTool2.interactable = false;
                m_adLogo2.gameObject.SetActive(false);
            }
            m_toolNumbg2.gameObject.SetActive(false);
        }
        else
        {
            m_toolNumtxt2.text = "" + GameManager.Instance.m_UserInfo.m_tool2Nums;
            m_btnTool2.interactable = true;
            m_adLogo2.gameObject.SetActive(false);
            m_toolNumbg2.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Resets the screen for a new level. It clears the effect, trap and ball containers, zeroes
    /// the targets, kills the leftover win camera sequences, builds a new trap group and puts the
    /// camera back at its start pose. It must run before startGameView, which relies on
    /// m_TrapGroupView existing.
    /// </summary>
    public void initGameView()
    {
        // removeAllChild destroys children, so this also throws away any in-flight balls and
        // effects from the previous level.
        removeAllChild(m_effBg);
        removeAllChild(m_trapBg);
        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);

        // Step index 0 marks the first play. Both swipe hints are shown once, and the step moves
        // to 1 so they do not come back; onTouchExit hides them after the first drag.
        if (GameManager.Instance.m_UserInfo.m_stepInd == 0)
        {
            m_touchTipsL.gameObject.SetActive(true);
            m_touchTipsR.gameObject.SetActive(true);
            GameManager.Instance.m_UserInfo.m_stepInd = 1;
            GameManager.Instance.OnPause();
        }

        // Parks the HUD offscreen: the back button 150 above its rest position, the level bar 350
        // above, and the tool buttons 300 below. startGameView slides them back. Both tool buttons
        // use the left Y value here.
        m_backBtn.transform.localPosition = new Vector3(m_backBtn.transform.localPosition.x, m_backPosY + 150, m_backBtn.transform.localPosition.z);
        m_lvBg.transform.localPosition = new Vector3(m_lvBg.transform.localPosition.x, m_lvPosY + 350, m_lvBg.transform.localPosition.z);
        m_btnTool1.transform.localPosition = new Vector3(m_btnTool1.transform.localPosition.x, m_leftBtnPosY-300, m_btnTool1.transform.localPosition.z);
        m_btnTool2.transform.localPosition = new Vector3(m_btnTool2.transform.localPosition.x, m_leftBtnPosY-300, m_btnTool2.transform.localPosition.z);
        m_isStartGame = false;
        m_isChange = false;
        m_ballNextInd = 0;
        m_ballInd = 0;
        m_ballNow = null;
        m_ballNext = null;

        m_btnTool1.gameObject.SetActive(true);
        m_btnTool2.gameObject.SetActive(true);
        m_ballNumTxt.gameObject.SetActive(false);
        m_ballChangeSp.gameObject.SetActive(false);
        m_timeBg.gameObject.SetActive(false);
        m_isConShoot = false;
        m_isBumpShoot = false;
        m_rEndImg.gameObject.SetActive(false);

        // Both count arrays must start at zero, or the previous level's progress would satisfy or
        // block the win check in breakTrap.
        for (int i = 0; i < m_aniNum.Length; i++)
        {
            m_aniNum[i] = 0;
        }

        for (int i = 0; i < m_aniNumMax.Length; i++)
        {
            m_aniNumMax[i] = 0;
        }

        if (m_FailView.gameObject.activeSelf)
        {
            m_FailView.gameObject.SetActive(false);
        }

        // Killing the old camera sequences stops the win spin and zoom from carrying into the new
        // level.
        if (m_cameraEff1 != null)
        {
            m_cameraEff1.Kill();
            m_cameraEff1 = null;
        }

        if (m_cameraEff2 != null)
        {
            m_cameraEff2.Kill();
            m_cameraEff2 = null;
        }

        // The id string is stored in m_trapAddStr, but doAdd picks the prefab from the mission
        // number and AppConst.m_TrapInfo.
        addTrapGroup("a1", true);

        // Pauses any tweens still on the camera rig and the camera, including the looping win
        // spin, before the pose is set directly.
        m_cameraBg.transform.DOPause();
        m_Camera.transform.DOPause();
        m_Camera.transform.localEulerAngles = new Vector3(5, 0, 0);
        m_Camera.transform.localPosition = new Vector3(0, 2.5f, -23);

        // In test mode the camera sits much higher and farther back, and downCamera does not move
        // it.
        if (AppConst.m_isTest)
        {
            m_Camera.transform.localPosition = new Vector3(0, 30.5f, -123);
        }

        // Resets the score batching state used by addScore and addEnd.
        m_isAddTxt = false;
        m_AddTxtTimes = 0;

    }

    /// <summary>
    /// Shows one target icon for each slot whose target is above zero, laid out in a centred row
    /// 130 units apart with counters reading "0/target". The num argument sets the centring offset
    /// and should equal the number of icons shown.
    /// </summary>
    void initAni(int num)
    {
        m_animabg1.gameObject.SetActive(false);
        m_animabg2.gameObject.SetActive(false);
        m_animabg3.gameObject.SetActive(false);
        m_animabg4.gameObject.SetActive(false);
        m_animabg5.gameObject.SetActive(false);
        m_animabg6.gameObject.SetActive(false);

        m_animafg1.gameObject.SetActive(false);
        m_animafg2.gameObject.SetActive(false);
        m_animafg3.gameObject.SetActive(false);
        m_animafg4.gameObject.SetActive(false);
        m_animafg5.gameObject.SetActive(false);
        m_animafg6.gameObject.SetActive(false);

        // The leftmost X, chosen so the row is centred on 0. For example, num 3 gives i0 = -130,
        // so the icons land at -130, 0 and 130.
        int i0 = 0 - (num - 1) * 65;

        int j = 0;

        // j counts only visible slots, so empty slots leave no gap in the row.
        for (int i = 0; i < m_aniNumMax.Length; i++)
        {
            if (m_aniNumMax[i] > 0)
            {
                if (i == 0)
                {
                    m_animabg1.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg1.gameObject.SetActive(true);
                    m_animaNum1.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 1)
                {
                    m_animabg2.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg2.gameObject.SetActive(true);
                    m_animaNum2.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 2)
                {
                    m_animabg3.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg3.gameObject.SetActive(true);
                    m_animaNum3.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 3)
                {
                    m_animabg4.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg4.gameObject.SetActive(true);
                    m_animaNum4.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 4)
                {
                    m_animabg5.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg5.gameObject.SetActive(true);
                    m_animaNum5.text = "0/" + m_aniNumMax[i];
                }
                else if (i == 5)
                {
                    m_animabg6.transform.localPosition = new Vector3(i0 + j * 130, -120, 0);
                    m_animabg6.gameObject.SetActive(true);
                    m_animaNum6.text = "0/" + m_aniNumMax[i];
                }
                j++;
            }

        }

    }

    void startAni(int[] inds)
    {

    }

    /// <summary>
    /// Starts play on a prepared screen. It marks the game as started in GameManager, shows the
    /// level number from m_missInd, resets the camera track, finishes the trap group with addEnd,
    /// and queues the first ball colour. The HUD slides in over 0.5 to 1.0 seconds. The first ball
    /// and shooting arrive with the callback at 0.5 seconds, not at once.
    /// </summary>
    public void startGameView(int mod,int lv)
    {

        // All four slides start together at 0.5 seconds and take 0.5 seconds, bringing the
        // elements back from the offscreen spots set in initGameView.
        Sequence sequence = DOTween.Sequence();
        sequence.Insert(0.5f, m_backBtn.DOLocalMoveY(m_backPosY,0.5f));
        sequence.Insert(0.5f, m_lvBg.DOLocalMoveY(m_lvPosY, 0.5f));
        sequence.Insert(0.5f, m_btnTool1.transform.DOLocalMoveY(m_leftBtnPosY, 0.5f));
        sequence.Insert(0.5f, m_btnTool2.transform.DOLocalMoveY(m_rightBtnPosY, 0.5f));
        // Shooting is enabled only here, so taps made before the delay are ignored by clickShot.
        sequence.InsertCallback(0.5f, delegate()
                {
                    addBall();
                    m_ballChangeSp.gameObject.SetActive(true);
                    m_ballNumTxt.gameObject.SetActive(true);
                    m_isStartGame = true;
                }
            );
       

        m_ballChangeSp.gameObject.SetActive(false);
        m_ballNumTxt.gameObject.SetActive(false);
        MainMenuView.m_isFirst = false;
        m_isEnd = false;
        GameManager.Instance.startGame();

        int num = GameManager.Instance.m_UserInfo.m_missInd;
        m_nowLvTxt.text = "" + num;

        transform.gameObject.SetActive(true);
        m_Camera.transform.localPosition = new Vector3(0, 2.5f, -23);
        if (AppConst.m_isTest)
        {
            m_Camera.transform.localPosition = new Vector3(0, 30.5f, -123);
        }
        // The camera track starts at Y 1.5; each downCamera call lowers it by 4.5.
        m_moveY = 1.5f;
        m_movePY = 0.85f;

        setBtnTp();
        m_TrapGroupView.addEnd();

        // This colour becomes the first ball's colour, because addBall uses m_ballNextInd as the
        // current colour.
        m_ballNextInd = m_TrapGroupView.getActColorInd();

        // Checks for an ad right away instead of waiting the first poll interval, so the ad logos
        // can appear at level start.
        IsAdCatch();
    }

    /// <summary>
    /// Tweens the camera down one step and refreshes the trap group's active colour. It does
    /// nothing in test mode or after the level has ended. Example: m_moveY goes 1.5, then -3, then
    /// -7.5 on successive calls.
    /// </summary>
    public void downCamera()
    {
        if (AppConst.m_isTest)
        {
            return;
        }

        if (m_isEnd)
        {
            return;
        }

        // Pauses the running camera tween so the new move does not fight an earlier one.
        m_Camera.transform.DOPause();
        m_moveY -= 4.5f;
        m_Camera.transform.DOLocalMoveY(m_moveY, 0.5f);
        m_TrapGroupView.setActColor(m_ballInd);
    }

    /// <summary>
    /// Revives a failed level: closes the fail panel, grants 5 balls, picks a fresh next colour and
    /// calls addBall. Because m_ballNum is now positive, a pending gameFail timer finds balls and
    /// does nothing.
    /// </summary>
    public void saveGame()
    {
        m_isEnd = false;
        m_ballNextInd = m_TrapGroupView.getActColorInd();
        m_FailView.gameObject.SetActive(false);
        m_ballChangeSp.gameObject.SetActive(true);
        m_ballNumTxt.gameObject.SetActive(true);
        m_timeBg.gameObject.SetActive(false);

        GameManager.Instance.m_ballNum = 5;
        addBall();
        m_btnTool1.gameObject.SetActive(true);
        m_btnTool2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the level once. A win pauses GameManager, bumps the mission index, plays the camera
    /// pull-back and explosion, opens WinView after 2 seconds, starts an endless spin of the camera
    /// rig, and may raise the high score. A loss only opens the fail panel. m_isEnd guards both
    /// branches against repeat calls. The tool buttons are hidden in every path that does not
    /// return early.
    /// </summary>
    public void endGameView(bool isWin)
    {
        if (isWin)
        {
            // If WinView is already open, the win branch is skipped and only the tool buttons are
            // hidden.
            if (m_WinView.gameObject.activeSelf == false)
            {

                // A win can arrive while the out-of-balls fail panel is showing, for example from
                // a ball already in flight, so that panel is closed first.
                if (m_FailView.gameObject.activeSelf)
                {
                    m_FailView.gameObject.SetActive(false);
                }

                if (m_isEnd)
                {
                    return;
                }

                m_isEnd = true;

                if (m_ballNow != null)
                {
                    m_ballNow.gameObject.SetActive(false);
                }
                if (m_ballNext != null)
                {
                    m_ballNext.gameObject.SetActive(false);
                }
                m_ballNumTxt.gameObject.SetActive(false);
                m_ballChangeSp.gameObject.SetActive(false);
                // The mission index moves on before the win animation, so the next startGameView
                // shows the next level number.
                GameManager.Instance.m_UserInfo.m_missInd += 1;
                GameManager.Instance.OnPause();
                Sequence sequence = DOTween.Sequence();
                // Over 0.5 seconds the camera drops 8 units, pulls back 25 units and levels its
                // rotation to zero, all starting from its current pose.
                sequence.Insert(0f, m_Camera.transform.DOLocalMoveY(m_Camera.transform.localPosition.y - 8, 0.5f));
                sequence.Insert(0f, m_Camera.transform.DOLocalMoveZ(m_Camera.transform.localPosition.z - 25, 0.5f));
                sequence.Insert(0f, m_Camera.transform.DOLocalRotate(Vector3.zero, 0.5f));
                // At 0.5 seconds, when the camera move ends, it spawns the blast effect at the
                // camera track height.
                sequence.InsertCallback(0.5f, delegate()
               {
                   GameObject sucEff = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/fx/presentblast"));
                   sucEff.transform.SetParent(m_trapBg);
                   sucEff.transform.localPosition = new Vector3(0,m_moveY, 0);
                   sucEff.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                   // Pushes every rigidbody within 100 units of a point 2 units below the effect,
                   // with force 4500, scattering the level's physics pieces.
                   Collider[] colliders = Physics.OverlapSphere(new Vector3(sucEff.transform.position.x, sucEff.transform.position.y - 2f, sucEff.transform.position.z) , 100f);
                   foreach (Collider collider in colliders)
                   {
                       Rigidbody rigidbody = collider.GetComponent<Rigidbody>();
                       if (rigidbody != null)
                       {
                           rigidbody.AddExplosionForce(4500f, new Vector3(sucEff.transform.position.x, sucEff.transform.position.y - 2f, sucEff.transform.position.z) , 100f);
                       }
                   }

               });

                // WinView opens 2 seconds in, after the blast has played out.
                sequence.InsertCallback(2f, delegate()
                {
                    m_WinView.gameObject.SetActive(true);
                    m_WinView.showEf();
                });

                // Both sequences are kept so initGameView can kill them; the looping spin would
                // otherwise never stop.
                m_cameraEff1 = sequence;
                Sequence sequence2 = DOTween.Sequence();
                // The rig turns 360 degrees every 20 seconds at a constant speed, forever
                // (SetLoops -1). onTouchEnter pauses it when the player grabs the view.
                sequence2.Append(m_cameraBg.transform.DORotate(new Vector3(0, 360, 0), 20, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
                sequence2.SetEase(Ease.Linear);
                sequence2.SetLoops(-1);
                m_cameraEff2 = sequence2;

                // The score gathered through addScore is compared with the stored best only on a
                // win.
                if (m_scoreVal > GameManager.Instance.m_UserInfo.m_hightSrc)
                {
                    GameManager.Instance.m_UserInfo.m_hightSrc = m_scoreVal;
                    GameManager.Instance.OnPause();
                }
            }
        }
        else
        {

            // On a loss, the m_isEnd guard means a second call, such as one from the gameFail
            // timer, does nothing.
            if (m_isEnd)
            {
                return;
            }
            m_isEnd = true;

            m_FailView.showView();
        }
        m_btnTool1.gameObject.SetActive(false);
        m_btnTool2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys every child of tran. Unity defers Destroy until the end of the frame, so childCount
    /// and the child indices stay valid while this loop walks them.
    /// </summary>
    void removeAllChild(Transform tran)
    {
        int childNum = tran.childCount;
        for (int i = 0; i < childNum; i++)
        {
            if (tran.GetChild(i).transform != null)
            {
                Destroy(tran.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Replaces the current trap group. The old one is destroyed first, and m_TrapGroupView is set
    /// to the new instance inside doAdd.
    /// </summary>
    void addTrapGroup(string ind, bool isDelay = true)
    {
        removeAllChild(m_trapBg);
        m_trapAddStr = ind;
        doAdd();
    }

    /// <summary>
    /// Instantiates a trap-group prefab under m_trapBg at local Y -10, tags it with a trap index,
    /// and runs its initTrap. For missions below 5 it always uses the first m_TrapInfo entry and
    /// sets the index to 1. Later missions pick a random entry and use that entry's index.
    /// </summary>
    void doAdd()
    {
        string prefabStr = "TrapGroup_a1";
        int trapInd = 0;
        if (Util.Singleton<GameManager>.Instance.m_missionInd < 5)
        {
            prefabStr = AppConst.m_TrapInfo[0].m_ptname;
            trapInd = 1;
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so inds is always a valid
            // index into m_TrapInfo.
            int inds = UnityEngine.Random.Range(0, AppConst.m_TrapInfo.Length);
            prefabStr = AppConst.m_TrapInfo[inds].m_ptname;
            trapInd = inds;
        }

    GameObject traptemp = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/MainGame/" + prefabStr));
        traptemp.transform.SetParent(m_trapBg);
        traptemp.transform.localPosition = new Vector3(0, -10, 0);
        traptemp.transform.localScale = new Vector3(1, 1, 1);
        traptemp.transform.localEulerAngles = new Vector3(0, 0, 0);
        traptemp.GetComponent<TrapGroupView>().m_trapInd = trapInd;
        traptemp.GetComponent<TrapGroupView>().initTrap();
        m_TrapGroupView = traptemp.GetComponent<TrapGroupView>();
    }

    /// <summary>
    /// Advances to the next ball. The existing preview is promoted to the current ball, or a new
    /// full-size ball is spawned if there is no preview. The ball count is decremented unless
    /// colour mode is on, and a new preview is spawned if balls remain. When no balls are left, it
    /// starts a 3-second timer bar and schedules gameFail.
    /// </summary>
    void addBall()
    {
        // Out of balls: the count and swap widgets are hidden, the time bar fills from 0 to 1 over
        // 3 seconds, and gameFail runs at the end. saveGame can still rescue the level before
        // then.
        if(GameManager.Instance.m_ballNum <= 0)
        {
            m_ballNow = null;
            m_ballNumTxt.gameObject.SetActive(false);
            m_ballChangeSp.gameObject.SetActive(false);
            m_timeBg.gameObject.SetActive(true);
            m_timeSp.fillAmount = 0;
            m_timeSp.DOFillAmount(1, 3);
            Invoke("gameFail", 3);
            return;
        }

        // The queued colour becomes the current one, and the trap group is asked for the colour
        // after it.
        int nowInd = m_ballNextInd;
        m_ballNextInd = m_TrapGroupView.getActColorInd();

        GameObject ball_01 = null;

        // When a preview exists, it was spawned with the colour now held in nowInd, so it is
        // reused. It jumps from the side slot to the centre and grows from 0.5 to full size over
        // 0.3 seconds. m_isChange blocks shots during that move.
        if (m_ballNext != null)
        {
            ball_01 = m_ballNext;
            m_isChange = true;
            m_ballNow = ball_01;
            Sequence sequence = DOTween.Sequence();
            m_ballNumTxt.gameObject.SetActive(false);

            sequence.Insert(0, m_ballNow.transform.DOLocalJump(new Vector3(0, 0, 0), -1, 1, 0.3f));
            sequence.Insert(0, m_ballNow.transform.DOScale(1, 0.3f));
            // After the promotion, the swap icon is shown only if another ball remains. The lock
            // is released even if the level ended meanwhile, because of the early return.
            sequence.InsertCallback(0.3f, delegate ()
            {
                if (m_isEnd)
                {
                    return;
                }
                if (GameManager.Instance.m_ballNum > 0)
                {
                    m_ballChangeSp.gameObject.SetActive(true);
                }
                    m_ballNumTxt.gameObject.SetActive(true);
                    m_isChange = false;
                }
                );
        }
        else
        {
            // First ball of a level, or the first after a revive: it is spawned at 0.1 scale in
            // the centre and grown to full size in 0.2 seconds.
            ball_01 = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Ball/bullet_01"));
            ball_01.transform.SetParent(m_ballBg);
            ball_01.transform.localPosition = new Vector3(0, 0, 0);
            ball_01.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

            ball_01.GetComponentInChildren<BallView>().setColor(nowInd);
            ball_01.transform.DOScale(1, 0.2f).SetEase(Ease.Linear);
        }
        // The label is set before the decrement, so it counts the ball now in hand. For example,
        // with m_ballNum 5 it shows "5", the count drops to 4, and a preview is still spawned.
        m_ballNumTxt.text = "" + GameManager.Instance.m_ballNum;

        // While colour mode (m_isConShoot) is on, shots are free.
        if (!m_isConShoot)
            GameManager.Instance.m_ballNum--;

        m_ballInd = nowInd;
        m_TrapGroupView.setActColor(nowInd);

        // During colour mode every newly loaded ball switches to the colour skin as well.
        if (m_isConShoot)
        {
            ball_01.GetComponentInChildren<BallView>().m_isColor = true;
            ball_01.GetComponentInChildren<BallView>().changeSkin(1);
        }

        m_ballNow = ball_01;

        // A preview sits at X 1 at half scale. It is only created while balls remain after this
        // one, so the last ball has no partner and the swap icon hides.
        if (GameManager.Instance.m_ballNum > 0)
        {
            GameObject ball_02 = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Ball/bullet_01"));
            ball_02.transform.SetParent(m_ballBg);
            ball_02.transform.localPosition = new Vector3(1, 0, 0);
            ball_02.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

            ball_02.GetComponentInChildren<BallView>().setColor(m_ballNextInd);
            ball_02.transform.DOScale(0.5f, 0.2f).SetEase(Ease.Linear);

            m_ballChangeSp.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            m_ballChangeSp.transform.DOScale(1f, 0.2f);

            m_ballNext = ball_02;
        }
        else
        {
            m_ballNext = null;
            m_ballChangeSp.gameObject.SetActive(false);
        }

        // In test mode every loaded ball is made a bump ball.
        if (AppConst.m_isTest)
        {
            m_ballNow.GetComponentInChildren<BallView>().m_isBump = true;
            m_ballNow.GetComponentInChildren<BallView>().changeSkin(0);
        }
    }

    /// <summary>
    /// Swaps the current and preview balls. Both jump past each other in 0.3 seconds. Only in the
    /// callback at 0.5 seconds are the object references and colour indexes exchanged and the trap
    /// group given the new colour. It needs both balls and no swap or promote already running.
    /// </summary>
    public void changeBall()
    {
        if (m_ballNow != null && m_ballNext != null && m_isChange == false)
        {
            m_isChange = true;

            m_ballChangeSp.gameObject.SetActive(false);
            m_ballNumTxt.gameObject.SetActive(false);
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, m_ballNow.transform.DOLocalJump(new Vector3(1, 0, 0), 1, 1, 0.3f));
            sequence.Insert(0, m_ballNow.transform.DOScale(0.5f, 0.3f));

            sequence.Insert(0, m_ballNext.transform.DOLocalJump(new Vector3(0, 0, 0), -1, 1, 0.3f));
            sequence.Insert(0, m_ballNext.transform.DOScale(1, 0.3f));
            sequence.InsertCallback(0.5f, delegate ()
            {
                m_ballChangeSp.gameObject.SetActive(true);
                m_ballNumTxt.gameObject.SetActive(true);

                GameObject ball_01 = m_ballNow;
                m_ballNow = m_ballNext;
                m_ballNext = ball_01;

                m_isChange = false;

                // The colour indexes are swapped along with the objects, so m_ballInd keeps
                // matching m_ballNow.
                int nowInd = m_ballInd;

                m_ballInd = m_ballNextInd;
                m_ballNextInd = nowInd;

                m_TrapGroupView.setActColor(m_ballInd);
            });
        }
    }

    /// <summary>
    /// Sets the break targets from the level's slot flags. Each slot with anims[i] &gt; 0 takes the
    /// next target from the mission table, in order m_aniNums1 to m_aniNums5. Missions up to 50
    /// read their own entry. Later missions reuse entry 50 with 5 added to each target. Example:
    /// flags {0,1,0,1,0,0} give slot 1 the first target and slot 3 the second. Only anims.Length is
    /// iterated, so it should not exceed six.
    /// </summary>
    public void setFloors(int num, int trapNum, int[] anims)
    {
        int n = 0;
        for (int i = 0; i < anims.Length; i++)
        {
            if (Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd <= 50)
            {
                if (anims[i] > 0)
                {
                    if (n == 0)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd].m_aniNums1;
                    }
                    else if (n == 1)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd].m_aniNums2;
                    }
                    else if (n == 2)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd].m_aniNums3;
                    }
                    else if (n == 3)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd].m_aniNums4;
                    }
                    else if (n == 4)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[Util.Singleton<GameManager>.Instance.m_UserInfo.m_missInd].m_aniNums5;
                    }
                    n++;

                    // In test mode, for missions up to 50, each used slot's target is forced to
                    // 30.
                    if (AppConst.m_isTest)
                    {
                        m_aniNumMax[i] = 30;
                    }
                }
            }
            else
            {
                // Past mission 50 the targets come from entry 50 plus 5, and the test-mode
                // override does not apply.
                if (anims[i] > 0)
                {

                    if (n == 0)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[50].m_aniNums1 + 5;
                    }
                    else if (n == 1)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[50].m_aniNums2 + 5;
                    }
                    else if (n == 2)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[50].m_aniNums3 + 5;
                    }
                    else if (n == 3)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[50].m_aniNums4 + 5;
                    }
                    else if (n == 4)
                    {
                        m_aniNumMax[i] = AppConst.m_MissData[50].m_aniNums5 + 5;
                    }
                    n++;
                }
            }

        }
        // n is the number of slots in use; at most five of them get a target and an icon. initAni
        // uses that count to centre the icons.
        initAni(n > 5 ? 5 : n);
    }

    /// <summary>
    /// Records a hit on slot ind, which must be 0 to 5. While the count is within the target, it
    /// updates that slot's counter with a quick pulse and pops the check mark on the hit that
    /// reaches the target. It then tests all six slots for a win. Hits after the level ends are
    /// ignored.
    /// </summary>
    public void breakTrap(int ind)
    {
        if (m_isEnd)
        {
            return;
        }
        m_aniNum[ind] += 1;

        // Hits past the target still raise m_aniNum but leave the label and win check alone.
        if (m_aniNum[ind] <= m_aniNumMax[ind])
        {

            if (ind == 0)
            {
                m_animaNum1.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                // Each slot keeps its own pulse sequence. Killing the previous one stops rapid
                // hits from stacking scale tweens.
                if (m_animaNumSequence1 != null)
                {
                    m_animaNumSequence1.Kill();
                    m_animaNum1.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum1.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum1.transform.DOScale(1, 0.1f));

                m_animaNumSequence1 = sequence;

                // Exactly at the target, the check mark is shown and scaled from 0 to full size
                // over 0.5 seconds.
                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg1.gameObject.SetActive(true);
                    m_animafg1.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg1.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }
            else if (ind == 1)
            {
                m_animaNum2.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                if (m_animaNumSequence2 != null)
                {
                    m_animaNumSequence2.Kill();
                    m_animaNum2.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum2.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum2.transform.DOScale(1, 0.1f));

                m_animaNumSequence2 = sequence;

                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg2.gameObject.SetActive(true);
                    m_animafg2.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg2.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }
            else if (ind == 2)
            {
                m_animaNum3.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                if (m_animaNumSequence3 != null)
                {
                    m_animaNumSequence3.Kill();
                    m_animaNum3.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum3.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum3.transform.DOScale(1, 0.1f));

                m_animaNumSequence3 = sequence;

                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg3.gameObject.SetActive(true);
                    m_animafg3.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg3.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }
            else if (ind == 3)
            {
                m_animaNum4.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                if (m_animaNumSequence4 != null)
                {
                    m_animaNumSequence4.Kill();
                    m_animaNum4.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum4.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum4.transform.DOScale(1, 0.1f));

                m_animaNumSequence4 = sequence;

                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg4.gameObject.SetActive(true);
                    m_animafg4.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg4.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }
            else if (ind == 4)
            {
                m_animaNum5.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                if (m_animaNumSequence5 != null)
                {
                    m_animaNumSequence5.Kill();
                    m_animaNum5.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum5.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum5.transform.DOScale(1, 0.1f));

                m_animaNumSequence5 = sequence;

                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg5.gameObject.SetActive(true);
                    m_animafg5.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg5.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }
            else if (ind == 5)
            {
                m_animaNum6.text = m_aniNum[ind] + "/" + m_aniNumMax[ind];

                if (m_animaNumSequence6 != null)
                {
                    m_animaNumSequence6.Kill();
                    m_animaNum6.transform.DOPause();
                }

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_animaNum6.transform.DOScale(1.3f, 0.1f));
                sequence.Append(m_animaNum6.transform.DOScale(1, 0.1f));

                m_animaNumSequence6 = sequence;

                if (m_aniNum[ind] == m_aniNumMax[ind])
                {
                    m_animafg6.gameObject.SetActive(true);
                    m_animafg6.transform.localScale = new Vector3(0, 0, 0);
                    m_animafg6.transform.DOScale(1, 0.5f).SetEase(Ease.InBack);
                }
            }

            // This must hold for all six slots at once. Unused slots have a target of 0, so they
            // pass as soon as the real ones are met.
            if (m_aniNum[0] >= m_aniNumMax[0] && m_aniNum[1] >= m_aniNumMax[1] && m_aniNum[2] >= m_aniNumMax[2] && m_aniNum[3] >= m_aniNumMax[3] && m_aniNum[4] >= m_aniNumMax[4] && m_aniNum[5] >= m_aniNumMax[5])
            {
                endGameView(true);
            }
        }

        // Reaching the target also tells GameManager to drop that colour index. It runs only on
        // the hit that lands exactly on the target.
        if (m_aniNum[ind] == m_aniNumMax[ind])
        {
            Util.Singleton<GameManager>.Instance.removeColorInd(ind);
        }
    }

    /// <summary>
    /// Each frame it updates the colour-mode countdown text and treats the Escape key as the back
    /// button.
    /// </summary>
    void Update()
    {
        if (m_isConShoot)
        {
            // The bar drains from 1 to 0 over 5 seconds, so fill times 5 gives the seconds left.
            // For example, fill 0.5 shows "2.5s".
            m_rEndTImeTxt.text = (m_rEndImg.fillAmount * 5).ToString("F1") + "s";
        }
        //==============================================================================
        // 返回监听
        //==============================================================================
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Back is ignored while the win or fail panel is open.
            if (m_WinView.gameObject.activeSelf || m_FailView.gameObject.activeSelf)
            {
                return;
            }
            clickBack();
        }
    }

    /// <summary>
    /// Returns the same prefab path that addBall uses for both the current and the preview ball.
    /// </summary>
    public string getBallId()
    {
        return "Prefab/Ball/bullet_01";
    }

    /// <summary>
    /// Returns the ball that will be fired next; it is null when no ball is loaded.
    /// </summary>
    public GameObject getBallObj()
    {
        return m_ballNow;
    }

    /// <summary>
    /// Bump tool: it makes the current ball a bump ball. A stored tool is spent through AddTools(0,
    /// -1). If that returns false, a rewarded ad is shown and the effect is applied in its first
    /// callback. The other two callbacks do nothing.
    /// </summary>
    public void clickConTool()
    {
        if (m_ballNow == null)
        {
            return;
        }
        // A true return from AddTools is treated as a tool having been spent. The Android side is
        // told it was a free use, as opposed to an ad use in the branch below.
        if (GameManager.Instance.AddTools(0, -1))
        {
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "炸弹免费");
            m_isBumpShoot = true;
            m_ballNow.GetComponentInChildren<BallView>().m_isBump = true;
            m_ballNow.GetComponentInChildren<BallView>().changeSkin(0);
        }
        else
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("3",
                delegate ()
                {
                    ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "炸弹激励");
                    m_isBumpShoot = true;
                    m_ballNow.GetComponentInChildren<BallView>().m_isBump = true;
                    m_ballNow.GetComponentInChildren<BallView>().changeSkin(0);
                },
                 delegate ()
                 {

                 },
                 delegate ()
                 {

                 }
             );
        }

    }

    // 获取免费开启彩球次数
    public void clickColorTool()
    {
        // Colour tool: it turns on colour mode (m_isConShoot) for 5 seconds, with a draining timer
        // bar and the colour skin on the current ball. Stored tools are spent first, then a
        // rewarded ad is offered. Using it again restarts the 5-second window.
        if (m_ballNow == null)
        {
            return;
        }
        if (GameManager.Instance.AddTools(1, -1))
        {
            m_isConShoot = true;
            ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "彩球免费");

            // Cancelling before rescheduling makes a repeat use extend the window instead of
            // ending at the first timer.
            CancelInvoke("ReEndStop");
            Invoke("ReEndStop", 5);
            m_rEndImg.gameObject.SetActive(true);
            m_rEndImg.fillAmount = 1;
            // Killing the bar's tween before refilling stops an older drain from fighting the new
            // one.
            m_rEndImg.DOKill();
            m_rEndImg.DOFillAmount(0, 5).SetEase(Ease.Linear);
            m_ballNow.GetComponentInChildren<BallView>().m_isColor = true;
            m_ballNow.GetComponentInChildren<BallView>().changeSkin(1);
        }
        else
        {
            ControlsBase<AdControl>.Instance.ShowRwAd("3",
                delegate ()
                {
                    m_isConShoot = true;
                    ControlsBase<AndroidControl>.Instance.CallAndroidUseToolsFunc("UseTools", "彩球激励");
                   
                    CancelInvoke("ReEndStop");
                    Invoke("ReEndStop", 5);
                    m_rEndImg.gameObject.SetActive(true);
                    m_rEndImg.fillAmount = 1;
                    m_rEndImg.DOKill();
                    m_rEndImg.DOFillAmount(0, 5).SetEase(Ease.Linear);
                    m_ballNow.GetComponentInChildren<BallView>().m_isColor = true;
                    m_ballNow.GetComponentInChildren<BallView>().changeSkin(1);
                },
                 delegate ()
                 {

                 },
                 delegate ()
                 {

                 }
             );
        }

    }

    /// <summary>
    /// Called by Invoke when the 5 seconds end: colour mode turns off and the timer bar hides.
    /// Balls already loaded keep their skin.
    /// </summary>
    void ReEndStop()
    {
        m_isConShoot = false;
        m_rEndImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fires the current ball toward the tap point. The tap's offset from the screen centre is
    /// mapped onto the design frame given by m_sizePos1 and m_sizePos2, then turned into a force.
    /// The ball is made non-kinematic with gravity and moved to the in-flight container. addBall
    /// then loads the next one.
    /// </summary>
    public void clickShot()
    {
        if (!m_isStartGame || m_isChange || m_isEnd || m_ballNow ==null)
        {
            return;
        }

        // Only a negative count stops the shot here; a count of 0 still fires the ball in hand.
        if (GameManager.Instance.m_ballNum < 0)
        {
            return;
        }

        // Width and height of the design frame between the two markers, used to scale screen
        // pixels into frame units.
        float xlen = m_sizePos2.localPosition.x - m_sizePos1.localPosition.x;
        float ylen = m_sizePos1.localPosition.y - m_sizePos2.localPosition.y;

        float scw = Screen.width;
        float sch = Screen.height;

        // The frame size relative to a 720 by 1280 reference, which scales the final offsets.
        float scw_ = xlen / 720;
        float sch_ = ylen / 1280;

        Vector3 mousePos = Input.mousePosition;
        // The tap offset from the screen centre, in frame units. Dividing by half the frame below
        // normalises it to the range -1 to 1.
        float moveX_ = (mousePos.x - scw / 2) * (xlen / scw);
        float moveY_ = (mousePos.y - sch / 2) * (ylen / sch);

        float yMax = 9.5f;
        float xMax = 0;

        // Example: a tap at the right edge gives a normalised 1, so valX = 20 * xlen/720, which is
        // 20 when xlen is 720. That becomes an X force of 13800. A tap at the vertical centre
        // gives valY 0, so the Y force is 9.5 * 840 = 7980.
        float valX = moveX_ / (xlen / 2) * 20 * scw_;
        float valY = moveY_ / (ylen / 2) * 30 * sch_;

        GameObject ball_01 = getBallObj();
        if (ball_01 != null)
        {
            // The held ball is kinematic until fired. Turning that off lets the force and gravity
            // move it, and resetting rotation keeps the relative force aligned.
            ball_01.GetComponentInChildren<Rigidbody>().isKinematic = false;
            ball_01.transform.rotation = Quaternion.Euler(0, 0, 0);
            if (ball_01.GetComponentsInChildren<Rigidbody>().Length > 0)
            {
                ball_01.GetComponentsInChildren<Rigidbody>()[0].useGravity = true;
                if (AppConst.m_isTest)
                {
                    // Forward (Z) force is 45000 in test mode and 35000 otherwise. Sideways and
                    // upward forces come from the tap position.
                    ball_01.GetComponentsInChildren<Rigidbody>()[0].AddRelativeForce(this.transform.TransformDirection(new Vector3((xMax + valX) * 690, (yMax + valY) * 840, 45000)));
                }
                else
                {
                    ball_01.GetComponentsInChildren<Rigidbody>()[0].AddRelativeForce(this.transform.TransformDirection(new Vector3((xMax + valX) * 690, (yMax + valY) * 840, 35000)));
                }
            }
        }

        // Moving the ball out of m_ballBg keeps it from being treated as the loaded ball, before
        // addBall spawns the next one.
        m_ballNow.transform.SetParent(m_ballRunBg);
        m_ballNow.GetComponentInChildren<BallView>().startMove();
        addBall();

        AudioManager.PlayEffectAudio("shoot", false, false);
    }

    /// <summary>
    /// Runs 3 seconds after the balls ran out. It fails the level only if there are still no balls
    /// and the level has not ended, so a revive through saveGame or a win in the meantime cancels
    /// it.
    /// </summary>
    void gameFail()
    {
        if (GameManager.Instance.m_ballNum <= 0)
        {
            if (m_isEnd == false)
            {
                m_timeBg.gameObject.SetActive(false);
                endGameView(false);
            }
                
        }
    }

    /// <summary>
    /// Leaves the level for the main menu. It clears traps and balls, resets the camera pose, hides
    /// this view and shows the loading view. It does nothing before play starts or after the level
    /// has ended, and calls the menu's initView with false.
    /// </summary>
    public void clickBack()
    {
        if (!m_isStartGame || m_isEnd)
        {
            return;
        }
        removeAllChild(m_trapBg);
        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);
        m_Camera.transform.localEulerAngles = new Vector3(5, 0, 0);
        m_Camera.transform.localPosition = new Vector3(0, 2.5f, -23);
        transform.gameObject.SetActive(false);
        MainMenuView.m_this.initView(false);
        MainMenuView.m_this.m_LoadingView.showView();
    }

    /// <summary>
    /// Same as clickBack but allowed after the level ends, and it calls initView with true.
    /// </summary>
    public void clickBackNoAd()
    {
        if (!m_isStartGame)
        {
            return;
        }
        removeAllChild(m_trapBg);
        removeAllChild(m_ballBg);
        removeAllChild(m_ballRunBg);
        m_Camera.transform.localEulerAngles = new Vector3(5, 0, 0);
        m_Camera.transform.localPosition = new Vector3(0, 2.5f, -23);
        transform.gameObject.SetActive(false);
        MainMenuView.m_this.initView(true);
        MainMenuView.m_this.m_LoadingView.showView();
    }

    /// <summary>
    /// Start of a touch: it records the start point and the rig's current Y angle as the base for
    /// dragging, and pauses the rig's tweens, including the win spin.
    /// </summary>
    public void onTouchEnter()
    {
        Vector3 mousePos = Input.mousePosition;
        m_touchSPos = mousePos;
        m_isMove = false;
        m_rotaVal = m_cameraBg.transform.localRotation.eulerAngles.y;
        m_cameraBg.transform.DOPause();
    }

    Vector3 m_touchSPos;
    float m_rotaVal;
    bool m_isMove = false;

    /// <summary>
    /// Rotates the camera rig by horizontal drag. Nothing happens until the finger has moved more
    /// than 20 pixels sideways. After that, every 720 pixels of drag is a full 360 degrees, added
    /// to the angle recorded at touch start. Example: a 180-pixel drag turns the rig 90 degrees.
    /// </summary>
    public void onTouchMove()
    {
        Vector3 mousePos = Input.mousePosition;
        Vector3 movePos = mousePos - m_touchSPos;

        if (m_isMove == false)
        {
            // Comparing squared values avoids a square root; the check passes once the horizontal
            // movement is more than 20 pixels either way.
            if (movePos.x * movePos.x > 20 * 20)
            {

            }
            else
            {
                return;
            }
        }

        m_isMove = true;
        float tarVal = movePos.x / 720 * 360;
        m_cameraBg.transform.localRotation = Quaternion.Euler(0, m_rotaVal + tarVal, 0);
    }

    /// <summary>
    /// A touch that never passed the drag threshold counts as a tap and fires; a drag does not
    /// shoot.
    /// </summary>
    public void onTouchClick()
    {
        if (m_isMove == false)
        {
            clickShot();
        }
        else
        {

        }
    }

    /// <summary>
    /// The first real drag hides the first-play swipe hints shown by initGameView.
    /// </summary>
    public void onTouchExit()
    {
        if (m_isMove)
        {
            if (m_touchTipsL.gameObject.activeSelf)
            {
                m_touchTipsL.gameObject.SetActive(false);
            }

            if (m_touchTipsR.gameObject.activeSelf)
            {
                m_touchTipsR.gameObject.SetActive(false);
            }
        }
    }

    public Text m_missscoreTxt;
    public Transform m_missscoreTxtBg;

    /// <summary>
    /// True while a burst of score events is being paced; addEnd clears it, so the next addScore
    /// scores at once.
    /// </summary>
    bool m_isAddTxt = false;

    /// <summary>
    /// Growing delay for the next paced score tick within a burst.
    /// </summary>
    float m_AddTxtTimes = 0;
    Sequence m_txtSeq;
    /// <summary>
    /// Running score shown in m_missscoreTxt and compared with the stored best on a win.
    /// </summary>
    int m_scoreVal;
    /// <summary>
    /// Ends a score burst. addScore schedules it 1 second after the latest event, so it runs only
    /// after a quiet second.
    /// </summary>
    public void addEnd()
    {
        m_isAddTxt = false;
        m_AddTxtTimes = 0;
    }

    /// <summary>
    /// Adds one point, pulses the score text, and spawns a floating score effect at a random spot
    /// near it.
    /// </summary>
    void addTxtS()
    {
        m_scoreVal += 1;
        m_missscoreTxt.text = "" + m_scoreVal;

        if (m_txtSeq != null)
        {
            m_txtSeq.Kill();
            m_missscoreTxt.transform.DOPause();
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(m_missscoreTxt.transform.DOScale(1.3f, 0.1f));
        sequence.Append(m_missscoreTxt.transform.DOScale(1, 0.1f));

        m_txtSeq = sequence;

        GameObject scoreEff = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/scoreEff"));
        scoreEff.transform.SetParent(m_missscoreTxtBg);
        // Random.value is in the range 0 to 1, so the effect lands at X -100 to 99 and Y 0 to 29.
        int val = (int)(Random.value * 200) - 100;
        int val2 = (int)(Random.value * 30);
        scoreEff.transform.localPosition = new Vector3(val, val2, 0);
        scoreEff.transform.localScale = new Vector3(1, 1, 1);
        scoreEff.transform.localEulerAngles = Vector3.zero;
        scoreEff.GetComponent<ScoreTxtView>().showView(1);
    }

    /// <summary>
    /// Spreads rapid score events out in time. The first event of a burst scores at once. Each
    /// later event schedules its point 0.05 seconds after the previous one scheduled. Example:
    /// three quick calls score at 0, 0.05 and 0.10 seconds. The tp argument does not change the
    /// amount.
    /// </summary>
    public void addScore(int tp)
    {
        if (m_isAddTxt)
        {
            m_AddTxtTimes += 0.05f;
            Invoke("addTxtS", m_AddTxtTimes);
            // Pushes the end of the burst back to 1 second after this event.
            CancelInvoke("addEnd");
            Invoke("addEnd", 1);
        }
        else
        {
            m_isAddTxt = true;
            addTxtS();
        }
    }
}

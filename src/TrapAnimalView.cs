/*
 * Drives one animal's Animator between its idle and hit clips, with m_ind choosing which of six
 * name pairs to use. doStop freezes the current clip by setting speed to 0, so doWait and doHit
 * both reset speed to 1 after playing.
 */
using DG.Tweening;
using Engine;
using UnityEngine;
using UnityEngine.UI;

public class TrapAnimalView : MonoBehaviour
{
    /// <summary>
    /// Valid values are 0 to 5; any other value plays no new clip, though doWait and doHit still
    /// set speed to 1.
    /// </summary>
    public int m_ind = 0;
    public Animator m_Animator;
    /// <summary>
    /// Each pair holds the idle name at index 0 and the hit name at index 1; all six pairs hold the
    /// same two names.
    /// </summary>
    private string[] m_aniName_1 = new string[2] {"Idle", "Hit"};
    private string[] m_aniName_2 = new string[2] {"Idle", "Hit"};
    private string[] m_aniName_3 = new string[2] {"Idle", "Hit"};
    private string[] m_aniName_4 = new string[2] {"Idle", "Hit"};
    private string[] m_aniName_5 = new string[2] {"Idle", "Hit"};
    private string[] m_aniName_6 = new string[2] {"Idle", "Hit"};

    void Start()
    {
    }

    public void doWait()
    {
        if (m_ind == 0)
        {
            m_Animator.Play(m_aniName_1[0]);
        }
        else if (m_ind == 1)
        {
            m_Animator.Play(m_aniName_2[0]);
        }
        else if (m_ind == 2)
        {
            m_Animator.Play(m_aniName_3[0]);
        }
        else if (m_ind == 3)
        {
            m_Animator.Play(m_aniName_4[0]);
        }
        else if (m_ind == 4)
        {
            m_Animator.Play(m_aniName_5[0]);
        }
        else if (m_ind == 5)
        {
            m_Animator.Play(m_aniName_6[0]);
        }
        m_Animator.speed = 1;
    }

    public void doStop()
    {
        m_Animator.speed = 0;
    }

    public void doHit()
    {
        if (m_ind == 0)
        {
            m_Animator.Play(m_aniName_1[1]);
        }
        else if (m_ind == 1)
        {
            m_Animator.Play(m_aniName_2[1]);
        }
        else if (m_ind == 2)
        {
            m_Animator.Play(m_aniName_3[1]);
        }
        else if (m_ind == 3)
        {
            m_Animator.Play(m_aniName_4[1]);
        }
        else if (m_ind == 4)
        {
            m_Animator.Play(m_aniName_5[1]);
        }
        else if (m_ind == 5)
        {
            m_Animator.Play(m_aniName_6[1]);
        }
        m_Animator.speed = 1;
    }

    void Update()
    {
    }
}

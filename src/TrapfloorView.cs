/*
 * Watches one floor of traps and removes it in two stages, using a once-a-second check that
 * startView begins. The floor is first passed to TrapGroupView.delFloor when no object tracked in
 * its trigger still has a parent. The GameObject is destroyed later, once every remaining child
 * TrapView is marked deleted.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapfloorView : MonoBehaviour
{
    public TrapGroupView m_TrapGroupView;
    private List<TrapView> m_objs;
    public int m_floorInd = -1;
    public bool m_isDel;
    public bool m_isBreak;
    public bool m_isStart;
    private List<GameObject> m_triobjs=new List< GameObject>();

    void Start()
    {
        // Each child trap gets a back-link to this floor, and the list keeps them for the deletion
        // check.
        m_objs = new List<TrapView>();
        TrapView[] tmpViews = this.gameObject.GetComponentsInChildren<TrapView>();
        for (int i = 0; i < tmpViews.Length; i++)
        {
            tmpViews[i].m_TrapfloorView = this;
            m_objs.Add(tmpViews[i]);
        }
    }

    public void startView()
    {
        if (!m_isStart)
        {
            m_isStart = true;
            // m_isStart prevents a second schedule; checks begin after 0.1 s and repeat every
            // second.
            InvokeRepeating("isBlock", 0.1f, 1);
        }
    }

    void isBlock()
    {
        bool isBreak = true;
        bool isTriBreak = true;
        if (m_triobjs.Count > 0)
        {
            foreach (GameObject tmp in m_triobjs)
            {
                // An empty list also counts as broken, as does one whose objects are all destroyed
                // or unparented.
                if (tmp != null && tmp.transform != null && tmp.transform.parent != null)
                {
                    isTriBreak = false;
                }
            }
        }
        for (int i = 0; i < m_objs.Count; i++)
        {
            // Destroyed traps compare equal to null in Unity and are skipped, so only live traps
            // can block.
            if (m_objs[i] != null)
            {
                if (!m_objs[i].m_isDel)
                {
                    isBreak = false;
                }
            }
        }
        if (isTriBreak)
        {
            if (!m_isBreak)
            {
                m_isBreak = true;
                m_TrapGroupView.delFloor(this);
            }
        }
        if (isBreak)
        {
            // Destruction requires that delFloor has already run, which m_isBreak records.
            if (m_isBreak)
            {
                this.transform.SetParent(null);
                Destroy(this.gameObject);
                CancelInvoke("isBlock");
            }
        }
    }

    void Update()
    {
    } 
    void OnTriggerEnter(Collider other)
    {
        if(!m_triobjs.Contains(other.gameObject))
        {
            m_triobjs.Add(other.gameObject);
        } 
    }

    void OnTriggerExit(Collider other)
    {
        if (m_triobjs.Contains(other.gameObject))
        {
            m_triobjs.Remove(other.gameObject);
        }
    }
}

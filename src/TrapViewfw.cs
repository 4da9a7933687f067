/*
 * Trigger sensor on a block. When its trigger meets a collider tagged "wallfw", it adds that
 * collider's parent TrapView to the owning block's neighbour list once. Exits and other tags
 * change nothing, so the list only grows.
 */
using UnityEngine;
using DG.Tweening;

public class TrapViewfw : MonoBehaviour
{
    /// <summary>
    /// Owning block. It must be set, since OnTriggerEnter writes to its list on "wallfw" contacts.
    /// </summary>
    public TrapView m_TrapView;
	// Use this for initialization
	void Start () {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "ball")
        {
            return;
        }
        else if(other.gameObject.tag == "plat")
        {
        }
        else if(other.gameObject.tag == "wallfw")
        {
                // The Contains test keeps each neighbour listed once, even when several of its
                // colliders touch.
                if (!m_TrapView.m_list.Contains(other.gameObject.GetComponentInParent<TrapView>()))
                {
                    m_TrapView.m_list.Add(other.gameObject.GetComponentInParent<TrapView>());
                }


        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "ball")
        {
        }
        else if (other.gameObject.tag == "plat")
        {
        }
        else if(other.gameObject.tag == "wallfw")
        {
        }
    }
    // Update is called once per frame
    void Update () {
		
	}
}

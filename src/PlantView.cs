/*
 * Destroys any TrapView collider that enters this trigger and reports its colour to MainGameView
 * through MainMenuView.m_this.
 */
using DG.Tweening;
using UnityEngine;

public class PlantView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnTriggerEnter(Collider collider)
    {
        onColl(collider);
    }

    private void onColl(Collider collider)
    {
        if (collider.gameObject.GetComponent<TrapView>() != null)
        {
            collider.transform.SetParent(null);
            Destroy(collider.gameObject);
            // Destroy is deferred to the end of the frame, so GetComponent still finds the
            // TrapView here.
            MainMenuView.m_this.m_MainGameView.breakTrap(collider.gameObject.GetComponent<TrapView>().getColor());
        }
    }
}

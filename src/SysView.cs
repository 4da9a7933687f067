/*
 * Freezes game time while this panel is active: enabling it sets timeScale to 0, and disabling or
 * closing it restores 1.
 */
using UnityEngine;

public class SysView : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    void OnEnable()
    {
        Time.timeScale = 0;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }

    public void clickClose()
    {
        this.gameObject.SetActive(false);
    }
}

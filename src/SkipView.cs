using UnityEngine;

/// <summary>
/// The rate panel. Its button calls MainMenuView.skipMarket.
/// </summary>
public class SkipView : MonoBehaviour
{
    public void showView()
    {
        this.gameObject.SetActive(true);
    }
}

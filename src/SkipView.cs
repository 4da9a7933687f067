using UnityEngine;

/// <summary>
/// The rate panel. Its button calls MainMenuView.skipMarket; clickClose hides it.
/// </summary>
public class SkipView : MonoBehaviour
{
    public void showView()
    {
        this.gameObject.SetActive(true);
    }

    public void clickClose()
    {
        this.gameObject.SetActive(false);
    }
}

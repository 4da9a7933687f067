using System;
using UnityEngine;

public class ScrollViewListener : MonoBehaviour
{
    /// <summary>
    /// Called with the page index when the shop's scroll view changes page.
    /// </summary>
    public static Action<int> OnPageChange;
}

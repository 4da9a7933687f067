using System;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class UiUtil : Singleton<UiUtil>
{
    /// <summary>
    /// Shorthand for white floating text.
    /// </summary>
    public void ShowText(Transform tra, Vector3 pos, string txt, int size = 40)
    {
        Color32 color = Color.white;
        this.ShowText(tra, pos, txt, color, size);
    }

    public void ShowText(Transform tra, Vector3 pos, string txt, Color colorint, int size = 40)
    {
        // Each call creates a new ShowText prefab under tra, and this method never removes it.
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ResourcesLoad.Load<GameObject>("Prefab/Ui/ShowText"));
        gameObject.transform.SetParent(tra);
        gameObject.transform.position = pos;
        gameObject.transform.localScale = Vector3.one;
        gameObject.GetComponent<Text>().text = txt;
        gameObject.GetComponent<Text>().fontSize = size;
        gameObject.GetComponent<Text>().color = colorint;
    }
}

/*
 * Creates a ShowText prefab under the given parent at a world position and sets its text, font
 * size and color. The overload without a color uses white, and the size defaults to 40.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class UiUtil : Singleton<UiUtil>
{
    public void ShowText(Transform tra, Vector3 pos, string txt, int size = 40)
    {
        this.ShowText(tra, pos, txt, Color.white, size);
    }

    public void ShowText(Transform tra, Vector3 pos, string txt, Color colorint, int size = 40)
    {
        GameObject txtGo = UnityEngine.Object.Instantiate<GameObject>(ResourcesLoad.Load<GameObject>("Prefab/Ui/ShowText"));
        txtGo.transform.SetParent(tra);
        txtGo.transform.position = pos;
        // SetParent keeps the world scale by adjusting the local scale. Resetting it to one makes
        // the text take the parent's scale.
        txtGo.transform.localScale = Vector3.one;
        txtGo.GetComponent<Text>().text = txt;
        txtGo.GetComponent<Text>().fontSize = size;
        txtGo.GetComponent<Text>().color = colorint;
    }
}

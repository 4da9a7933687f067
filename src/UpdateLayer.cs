/*
 * Every frame, sets this object and its active descendants to the layer named by m_layer.
 */
using UnityEngine;

public class UpdateLayer : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        foreach (Transform child in base.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer(this.m_layer);
        }
    }

    public Camera m_mainCamera;

    public string m_layer = "Default";
}

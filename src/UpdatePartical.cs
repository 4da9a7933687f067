/*
 * Every frame, forces each active object in this hierarchy that has a ParticleSystem to local
 * position (0, 0, -200) and scale 5.
 */
using UnityEngine;

public class UpdatePartical : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
        foreach (Transform child in base.GetComponentsInChildren<Transform>())
        {
            if (child.GetComponent<ParticleSystem>() != null)
            {
                child.localPosition = new Vector3(0f, 0f, -200f);
                child.localScale = new Vector3(5f, 5f, 5f);
            }
        }
    }

    public bool m_isRelush;
}

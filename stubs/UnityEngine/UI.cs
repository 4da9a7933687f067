// Stand-in for Unity's UI components (UnityEngine.UI): a plain headless replacement written for
// this project, not Unity's own code. Nothing is drawn; each keeps the state the game sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        float m_fillAmount = 1;

        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Math.Clamp(value, 0, 1); }
        }

        // Sizes the image to its sprite; there is no layout here to size.
        public void SetNativeSize()
        {
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        float m_value;

        public float value
        {
            get { return m_value; }
            set { m_value = Math.Clamp(value, 0, 1); }
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_verts = new List<UIVertex>();

        public int currentVertCount => m_verts.Count;

        public void AddVert(UIVertex v)
        {
            m_verts.Add(v);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_verts[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_verts[i] = vertex;
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);

        public bool IsActive() => isRunning;
    }
}

/*
 * Shows a score gain as "+val" text, so 30 becomes "+30", and starts its text animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTxtView : MonoBehaviour
{
    public Text m_txt;
    public TextEffAnimation m_TextEffAnimation;

    void Start()
    {
        
    }

    public void showView(int val)
    {
        m_txt.text = "+" + val;
        m_TextEffAnimation.startMove();
    }

    void Update()
    {
        
    }
}

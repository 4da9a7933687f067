using DG.Tweening;
using UnityEngine;

/// <summary>
/// Floats a score popup up by 60 over 0.6 s, then removes it.
/// </summary>
public class TextEffAnimation : MonoBehaviour
{
    public void startMove()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(transform.DOLocalMoveY(transform.localPosition.y + 60, 0.6f));
        sequence.AppendCallback(() =>
        {
            transform.SetParent(null);
            Destroy(gameObject);
        });
    }
}

/*
 * Shows this Image fully white, fades its alpha to 0 linearly over 1 s, then deactivates the
 * object. Each call starts a new sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public void showView()
    {
        gameObject.SetActive(true);
        GetComponent<Image>().color = Color.white;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(GetComponent<Image>().DOFade(0,1).SetEase(Ease.Linear));
        sequence.AppendCallback(()=>{
           gameObject.SetActive(false);
        });
        sequence.SetEase(Ease.Linear);
    }


	// Update is called once per frame
	void Update () {
	
	}
}

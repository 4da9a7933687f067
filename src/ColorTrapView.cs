using UnityEngine;

public class ColorTrapView : MonoBehaviour 
{
    /// <summary>
    /// This component only holds m_colorLv and has no behaviour of its own.
    /// </summary>
    public int m_colorLv = 0;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}

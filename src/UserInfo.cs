/// <summary>
/// The player's saved progress and settings. GameManager keeps it in PlayerPrefs.
/// </summary>
public class UserInfo
{
    public int m_tool1Nums = 1;     // free bombs
    public int m_tool2Nums = 1;     // free rainbow balls
    public int m_stepInd = 0;       // 1 once the first-play hints were shown
    public int m_missInd = 1;       // current level
    public int m_hightSrc = 0;      // best score
    public bool SoundState = true;
    public bool YaoState = true;    // vibration
    public bool m_isClickSkip = false;
    public int[] m_skinInfos = new int[] { 1, 0, 0, 0 };   // 1 when the skin is unlocked
    public int m_skinInd = 0;
}

using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class GameManager : Util.Singleton<GameManager>
{
    private const string USER_KEY = "UserInfo";
    private static readonly JsonSerializerOptions m_jsonOptions = new JsonSerializerOptions { IncludeFields = true };

    public UserInfo m_UserInfo;
    public int m_missionInd;
    public int m_ballNum;

    // Colours still dealt to new blocks; a colour leaves once its target is met.
    private List<int> m_colorInds = new List<int>();

    public GameManager()
    {
        m_UserInfo = PlayerPrefs.HasKey(USER_KEY) ? JsonSerializer.Deserialize<UserInfo>(PlayerPrefs.GetString(USER_KEY), m_jsonOptions) : new UserInfo();
    }

    /// <summary>
    /// Saves m_UserInfo; every caller calls it after a change.
    /// </summary>
    public void OnPause()
    {
        PlayerPrefs.SetString(USER_KEY, JsonSerializer.Serialize(m_UserInfo, m_jsonOptions));
        PlayerPrefs.Save();
    }

    public void initGame()
    {
        m_missionInd = m_UserInfo.m_missInd;
        m_colorInds.Clear();
        for (int i = 0; i < 6; i++)
        {
            m_colorInds.Add(i);
        }
        MainMenuView.m_this.m_MainGameView.initGameView();
    }

    /// <summary>
    /// A level gives 20 balls.
    /// </summary>
    public void startGame()
    {
        m_ballNum = 20;
    }

    /// <summary>
    /// The revive after an ad: play goes on with 5 balls.
    /// </summary>
    public void reStartGame()
    {
        MainMenuView.m_this.m_MainGameView.saveGame();
    }

    public int getColorInd()
    {
        return m_colorInds[Random.Range(0, m_colorInds.Count)];
    }

    public void removeColorInd(int ind)
    {
        m_colorInds.Remove(ind);
    }

    /// <summary>
    /// ind 0 is the bomb, 1 the rainbow ball. Refuses, changing nothing, when the count would drop
    /// below 0.
    /// </summary>
    public bool AddTools(int ind, int num)
    {
        if (ind == 0)
        {
            if (m_UserInfo.m_tool1Nums + num < 0)
            {
                return false;
            }
            m_UserInfo.m_tool1Nums += num;
        }
        else
        {
            if (m_UserInfo.m_tool2Nums + num < 0)
            {
                return false;
            }
            m_UserInfo.m_tool2Nums += num;
        }
        OnPause();
        return true;
    }
}

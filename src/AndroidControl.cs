using System;
using UnityEngine;

/// <summary>
/// Calls into the app's Android side (UnityPlayer's current activity).
/// </summary>
public class AndroidControl : ControlsBase<AndroidControl>
{
    private AndroidJavaObject m_activity;

    private AndroidJavaObject getActivity()
    {
        if (m_activity == null)
        {
            m_activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        }
        return m_activity;
    }

    /// <summary>
    /// Asks the Android side; success runs when it answers yes, else fail.
    /// </summary>
    public void CallAndroidFunc(string func, string param, Action success, Action fail = null)
    {
        if (getActivity().Call<bool>(func, param))
        {
            success();
        }
        else if (fail != null)
        {
            fail();
        }
    }

    // Analytics events.
    public void CallAndroidUseToolsFunc(string func, string param)
    {
        getActivity().Call(func, param);
    }

    // Opens the store page.
    public void CallAndroidSkipMarketFunc(string func)
    {
        getActivity().Call(func);
    }

    /// <summary>
    /// Vibrates for ms milliseconds while vibration is on in the settings.
    /// </summary>
    public void PlayShock(long ms)
    {
        if (GameManager.Instance.m_UserInfo.YaoState)
        {
            getActivity().Call("playShock", ms);
        }
    }
}

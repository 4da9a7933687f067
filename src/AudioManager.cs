/*
 * Keeps two audio sources made on first use, one looping for music and one playing effects as
 * one-shots. While m_stop is set, no new sound starts, and setting it stops the music. The volume
 * from SetBGMVolume is kept for music started later.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects. m_isStop mutes both.
/// </summary>
public static class AudioManager
{
    private static bool m_stop;
    private static AudioSource m_bgm;
    private static AudioSource m_effect;
    private static float m_volume = 1;

    public static bool m_isStop
    {
        get { return m_stop; }
        set
        {
            // Clearing the flag does not restart music; a later PlayBGM must.
            m_stop = value;
            if (m_stop)
            {
                StopBGM();
            }
        }
    }

    /// <summary>
    /// The source is stored through ref on first call, so later calls reuse the same object.
    /// </summary>
    private static AudioSource getSource(ref AudioSource source, string name)
    {
        if (source == null)
        {
            source = new GameObject(name).AddComponent<AudioSource>();
        }
        return source;
    }

    public static void PlayBGM(string name)
    {
        if (m_stop)
        {
            return;
        }
        AudioSource source = getSource(ref m_bgm, "BGM");
        source.clip = ResourcesLoad.Load<AudioClip>("Sound/" + name);
        source.loop = true;
        source.volume = m_volume;
        source.Play();
    }

    public static void StopBGM()
    {
        if (m_bgm != null)
        {
            m_bgm.Stop();
        }
    }

    /// <summary>
    /// volume runs from 0 to 100.
    /// </summary>
    public static void SetBGMVolume(float volume)
    {
        // 50 becomes 0.5; it applies now if music exists, else at the next PlayBGM.
        m_volume = volume / 100;
        if (m_bgm != null)
        {
            m_bgm.volume = m_volume;
        }
    }

    public static void PlayEffectAudio(string name, bool isLoop = false, bool isStop = false)
    {
        if (m_stop)
        {
            return;
        }
        getSource(ref m_effect, "Effect").PlayOneShot(ResourcesLoad.Load<AudioClip>("Sound/" + name));
    }
}

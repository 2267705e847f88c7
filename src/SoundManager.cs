/*
 * Each switch is read from PlayerPrefs on every access. It counts as on until first set, and it is
 * stored as 1 or 0.
 */
using UnityEngine;

/// <summary>
/// Music and sound switches, kept in PlayerPrefs.
/// </summary>
public class SoundManager : CustomUnitySingleton<SoundManager>
{
    public bool musicEnabled
    {
        get { return PlayerPrefs.GetInt("musicEnabled", 1) == 1; }
        set { PlayerPrefs.SetInt("musicEnabled", value ? 1 : 0); }
    }

    public bool soundEnabled
    {
        get { return PlayerPrefs.GetInt("soundEnabled", 1) == 1; }
        set { PlayerPrefs.SetInt("soundEnabled", value ? 1 : 0); }
    }
}

using System.IO;
using UnityEngine;

/// <summary>
/// Holds the current settings and reads or writes them as JSON under persistentDataPath.
/// </summary>
public static class SaveLoad
{
    public static SettingSaveFile cur_setting;
    public static bool issetting;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "setting.json"); }
    }

    /// <summary>
    /// issetting tells whether a settings file was read.
    /// </summary>
    public static void Load()
    {
        issetting = File.Exists(FilePath);
        if (issetting)
        {
            cur_setting = JsonUtility.FromJson<SettingSaveFile>(File.ReadAllText(FilePath));
        }
    }

    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(cur_setting));
    }
}

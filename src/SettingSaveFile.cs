/*
 * Serializable settings record that SaveLoad keeps in cur_setting and writes to storage. Key
 * bindings are stored as strings made by ButtonBinder.TranslateKey and parsed back into KeyCode
 * values. A graphic_lvl of 0 makes MenuController rebuild the record with defaults.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class SettingSaveFile
{
    public int language;
    public float cam_smooth;
    public float sensitivity;
    public bool invertX;
    public bool invertY;

    public float master;
    public float music;
    public float se;
    public float voice;

    /// <summary>
    /// Zero is reserved for a record that needs defaults, so real levels start at 1.
    /// </summary>
    public int graphic_lvl;
    public int shadow_mode;

    public string fwd;
    public string bwd;
    public string left;
    public string right;

    public string run;
    public string interact;

    public string jump;
    public string flashlight;

    public string item1;
    public string item2;
    public string attack;
    public string throW;

    public Dictionary<Guid, string> controlfiles;//left->a,right->b
    
    public bool fullscreen;
    /// <summary>
    /// Index into the resolution table in Setting.SetScreenSize, from 0 to 7.
    /// </summary>
    public int screenres;

    //Extra setting
    public int UI_size;
    public bool showUI;
    public bool showName;

}

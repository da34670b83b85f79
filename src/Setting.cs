/*
 * Settings panel that moves values between the UI widgets and SaveLoad.cur_setting. LoadSetting
 * copies the saved values into the widgets and shows one sub-panel. SaveSetting copies the widgets
 * back, applies screen size, graphics and keys through MenuController, hides the panel and saves.
 * The static key codes are filled by MenuController.UpdateKeys and read elsewhere as the current
 * bindings.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

public class Setting : MonoBehaviour
{
    //------------------------CAM-------------------
    public GameObject General;
    public Checkbox invertX;
    public Checkbox invertY;
    //-----------------------CAM-------------------

    //------------------------Sounds-------------------
    public GameObject sounds;
    public Slider master;
    public Slider music;
    public Slider se;
    public Slider voice;
    public Slider camsmooth;
    public Slider senseni;

    public Text masterT;
    public Text musicT;
    public Text seT;
    public Text voiceT;
    public Dropdown lang;
    //------------------------Sounds-------------------

    //------------------------GRAPHIC-------------------
    public GameObject Graphics;
    public Dropdown grphic_lvl;
    //------------------------GRAPHIC-------------------

    //------------------------INPUT-------------------
    public GameObject control;
    //------------------------INPUT-------------------

    //------------------------Display---------------
    public GameObject Display;
    public bool fullscreen;
    public int screenres;
    
    public Checkbox isFullsce;
    public Dropdown Screenres;

    //------------------------Display---------------


    public MenuController menucon;

    /// <summary>
    /// These start at KeyCode.None until MenuController.UpdateKeys parses the saved bindings into
    /// them.
    /// </summary>
    public static KeyCode left1;
    public static KeyCode left2;
    public static KeyCode right1;
    public static KeyCode right2;
    
    public static KeyCode atk1;
    public static KeyCode atk2;

    public static KeyCode def1;
    public static KeyCode def2;

    private int cur_num;

    public void Awake()
    {
        // Every time the panel wakes, the widgets are refreshed and the sound page (3) is shown.
        LoadSetting(3);
    }

    public void LoadSetting(int num)
    {
        // All five sub-panels are hidden first, so after the switch below only one is visible. A
        // number outside 0 to 4 leaves none visible.
        General.SetActive(false);
        Display.SetActive(false);
        Graphics.SetActive(false);
        sounds.SetActive(false);
        control.SetActive(false);


        //button loading
        invertX.isCheck = SaveLoad.cur_setting.invertX;
        invertY.isCheck = SaveLoad.cur_setting.invertY;

        isFullsce.isCheck = SaveLoad.cur_setting.fullscreen;
        Screenres.value = SaveLoad.cur_setting.screenres;
        // graphic_lvl 0 marks a record for the defaults, so the first option is level 1.
        grphic_lvl.value = SaveLoad.cur_setting.graphic_lvl - 1;

        master.value = SaveLoad.cur_setting.master;
        music.value = SaveLoad.cur_setting.music;
        se.value = SaveLoad.cur_setting.se;
        voice.value = SaveLoad.cur_setting.voice;

        switch (num)
        {
            case 0://General
                General.SetActive(true);
                break;
            case 1:
                Display.SetActive(true);
                break;
            case 2:
                Graphics.SetActive(true);
                break;
            case 3://Sounds
                sounds.SetActive(true);
                break;
            case 4:
                control.SetActive(true);
                break;
        }
        cur_num = num;
    }

    public void SaveSetting()
    {
        SaveLoad.cur_setting.master = master.value;
        SaveLoad.cur_setting.music = music.value;
        SaveLoad.cur_setting.se = se.value;
        SaveLoad.cur_setting.voice = voice.value;


        SaveLoad.cur_setting.fullscreen = isFullsce.isCheck;
        SaveLoad.cur_setting.screenres = Screenres.value;
        // This reverses the minus one used on load, so dropdown option 0 is stored as level 1. A
        // save from here therefore never writes the 0 that makes UpdateKeys reset to defaults.
        SaveLoad.cur_setting.graphic_lvl = grphic_lvl.value + 1;

        SaveLoad.cur_setting.invertX = invertX.isCheck;
        SaveLoad.cur_setting.invertY = invertY.isCheck;

        

        // The settings are applied before the record is written to storage.
        SetScreenSize();
        menucon.UpdateGraphics();
        menucon.UpdateKeys();
        gameObject.SetActive(false);
        SaveLoad.Save();
    }

    public static void SetScreenSize()
    {
        // Indexes 0 to 7 map to fixed resolutions; for example, the default 2 gives 1280x720. Any
        // other index leaves the resolution unchanged.
        switch (SaveLoad.cur_setting.screenres)
        {
            //Normal
            case 0:
                Screen.SetResolution(640, 360, SaveLoad.cur_setting.fullscreen);
                break;
            case 1:
                Screen.SetResolution(960, 540, SaveLoad.cur_setting.fullscreen);
                break;
            case 2:
                Screen.SetResolution(1280, 720, SaveLoad.cur_setting.fullscreen);
                break;
            case 3:
                Screen.SetResolution(1368, 768, SaveLoad.cur_setting.fullscreen);
                break;
            case 4:
                Screen.SetResolution(1600, 900, SaveLoad.cur_setting.fullscreen);
                break;

            //HD
            case 5:
                Screen.SetResolution(1920, 1080, SaveLoad.cur_setting.fullscreen);
                break;

            //2K
            case 6:
                Screen.SetResolution(2560, 1440, SaveLoad.cur_setting.fullscreen);
                break;

            //4K
            case 7:
                Screen.SetResolution(3840, 2160, SaveLoad.cur_setting.fullscreen);
                break;
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

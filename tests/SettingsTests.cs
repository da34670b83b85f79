/*
 * Checks the settings kept by SaveLoad: defaults written on the first start and read on the next,
 * a stored record with graphic level zero replaced by defaults, the panel saving its widgets, and
 * screen size chosen by index. Restart keeps the save folder, so each second start reads what the
 * first one saved.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    [Fact]
    public void FirstStartWritesDefaultsAndASecondStartLoadsThem()
    {
        // A fresh start shows only the connect page, with the default volumes, a 1280 by 720
        // window and the default keys.
        Assert.True(menu.connectPage.activeSelf);
        Assert.False(menu.joinPage.activeSelf || menu.gameUI.activeSelf || menu.offlineUI.activeSelf);
        var set = SaveLoad.cur_setting;
        Assert.Equal((0.8f, 0.5f, 0.8f, 0.8f), (set.master, set.music, set.se, set.voice));
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(new[] { KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.G, KeyCode.H, KeyCode.Comma, KeyCode.Period },
            new[] { Setting.left1, Setting.right1, Setting.left2, Setting.right2, Setting.atk1, Setting.def1, Setting.atk2, Setting.def2 });

        // After the reload, index 5 gives width 1920, left "H" becomes Setting.left1, and
        // postProcess is off.
        set.screenres = 5;
        set.invertX = false;
        set.left = "H";
        SaveLoad.Save();
        Restart();
        Assert.Contains("Setting file loaded", log.ToString());
        Assert.Equal(1920, Screen.width);
        Assert.False(menu.postProcess.activeSelf);
        Assert.Equal(KeyCode.H, Setting.left1);
    }

    [Fact]
    public void ARecordWithGraphicLevelZeroIsReplacedByTheDefaults()
    {
        // A record with only master and left set keeps graphic_lvl at 0, so the load logs "Null
        // key detected" and uses defaults (level 1, master 0.8, key A); a second Load still gives
        // level 1.
        SaveLoad.cur_setting = new SettingSaveFile { master = 0.1f, left = "G" };
        SaveLoad.Save();
        Restart();
        Assert.Contains("Null key detected", log.ToString());
        Assert.Equal((1, 0.8f, KeyCode.A), (SaveLoad.cur_setting.graphic_lvl, SaveLoad.cur_setting.master, Setting.left1));
        SaveLoad.Load();
        Assert.Equal(1, SaveLoad.cur_setting.graphic_lvl);
    }

    [Fact]
    public void SettingsPanelSavesItsWidgets()
    {
        var set = s.setting;
        menu.OpenSetting();
        Assert.True(set.sounds.activeSelf);
        Assert.False(set.General.activeSelf || set.Display.activeSelf || set.Graphics.activeSelf || set.control.activeSelf);

        set.master.value = 0.1f;
        // LoadSetting(0) opens the General page and resets the slider from the saved value,
        // dropping the unsaved 0.1.
        set.LoadSetting(0);
        Assert.True(set.General.activeSelf && !set.sounds.activeSelf);
        Assert.Equal(0.8f, set.master.value);

        // Check turns invertX off, clearing isCheck and hiding its first child after a frame.
        set.invertX.Check();
        Run(0.02f);
        Assert.False(set.invertX.isCheck || set.invertX.transform.GetChild(0).gameObject.activeSelf);
        set.invertY.Check();
        set.master.value = 0.3f;
        set.Screenres.value = 0;
        set.grphic_lvl.value = 2;
        // SaveSetting closes the pad and applies at once: graphic level 2 turns off postProcess
        // and the sun's shadows, and screen index 0 gives 640 by 360.
        set.SaveSetting();
        Assert.False(menu.Settingpad.activeSelf || menu.postProcess.activeSelf);
        Assert.Equal(LightShadows.None, menu.sun.shadows);
        Assert.Equal((640, 360), (Screen.width, Screen.height));

        Restart();
        // One Check of invertY was stored as false and reads back after the restart, along with
        // master 0.3.
        Assert.Equal((0.3f, false), (SaveLoad.cur_setting.master, SaveLoad.cur_setting.invertY));
        Assert.Equal(640, Screen.width);
        s.setting.LoadSetting(2);
        Assert.Equal(2, s.setting.grphic_lvl.value);
        menu.OpenSetting();
        menu.CloseSetting();
        Assert.False(menu.Settingpad.activeSelf);
    }

    [Fact]
    public void ScreenSizeFollowsItsIndex()
    {
        int[] widths = { 640, 960, 1280, 1368, 1600, 1920, 2560, 3840 };
        for (int i = 0; i < widths.Length; i++)
        {
            // Indexes 0 to 7 pick the widths in order; index 8 leaves the width at 3840.
            SaveLoad.cur_setting.screenres = i;
            Setting.SetScreenSize();
            Assert.Equal(widths[i], Screen.width);
        }
        SaveLoad.cur_setting.screenres = 8;
        Setting.SetScreenSize();
        Assert.Equal(3840, Screen.width);
    }
}

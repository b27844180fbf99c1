/*
 * Checks the Menu scene's main panel and level selection: the sound toggle and its sprite, the
 * Android exit dialog, scene loads that show Loading about 2 s before the switch, and which level
 * buttons are unlocked. Load resets prefs and sets the platform to Android before every test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    static MainMenuScript Menu => Get<MainMenuScript>("MenuPanel");

    /// <summary>
    /// Activates the panel before returning its script, since opening it is what turns an
    /// UnlockedLevel of 0 into 1 and resets a selected level above 9.
    /// </summary>
    static LevelSelcectionScript OpenLevels()
    {
        Find("LevelSelection").SetActive(true);
        return Get<LevelSelcectionScript>("LevelSelection");
    }

    static string Sprite() => Get<Image>("SoundButton").sprite.name;

    [Fact]
    public void MenuOpensWithCameraAnimationBannerAndSoundSprite()
    {
        // Time scale is zeroed first to show that loading the menu sets it back to 1; the load
        // also prints a banner message.
        Time.timeScale = 0;
        Assert.Contains("banner", Output(() => Load("Menu")));
        Assert.True(Get<Animator>("Main Camera").enabled);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("SoundOn", Sprite());
        // The sprite follows PlayMusic on every frame: 1 gives SoundOff, while 2 and the unset 0
        // give SoundOn.
        PlayerPrefs.SetInt("PlayMusic", 1);
        Engine.Frame();
        Assert.Equal("SoundOff", Sprite());
        PlayerPrefs.SetInt("PlayMusic", 2);
        Engine.Frame();
        Assert.Equal("SoundOn", Sprite());
    }

    [Fact]
    public void SoundToggleStoresPlayMusicAndSprite()
    {
        Load("Menu");
        // A toggle that is on stores PlayMusic 1 and shows SoundOff; off stores 2 and SoundOn.
        Menu.soundButton.isOn = true;
        Menu.SoundToggle();
        Assert.Equal((1, "SoundOff"), (PlayerPrefs.GetInt("PlayMusic"), Sprite()));
        Menu.soundButton.isOn = false;
        Menu.SoundToggle();
        Assert.Equal((2, "SoundOn"), (PlayerPrefs.GetInt("PlayMusic"), Sprite()));
    }

    [Fact]
    public void EscapeOnAndroidShowsExitDialog()
    {
        Load("Menu");
        // Load set the platform to Android, so Escape opens the exit dialog; Yes sets
        // Application.quit.
        Input.keys.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Shown("ExitDialog"));
        Menu.ExitDialogNoButton();
        Assert.False(Shown("ExitDialog"));
        Menu.ExitDialogYesButton();
        Assert.True(Application.quit);
    }

    [Fact]
    public void EscapeOffAndroidDoesNothing()
    {
        Load("Menu");
        Application.platform = RuntimePlatform.WindowsPlayer;
        Input.keys.Add(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Shown("ExitDialog"));
    }

    [Fact]
    public void PlayLoadsGamePlayAfterTwoSeconds()
    {
        Load("Menu");
        Menu.PlayButtonClick();
        Assert.True(Shown("Loading"));
        // The GameManager exists only once the GamePlay scene loads, between 1.9 and 2.1 s after
        // Play.
        Engine.Run(1.9f);
        Assert.Null(Find("GameManager"));
        Engine.Run(0.2f);
        Assert.NotNull(Find("GameManager"));
    }

    [Fact]
    public void LinkOpensAddress()
    {
        Load("Menu");
        // LinkClick prints the address it was given.
        Assert.Contains("https://example.com/more", Output(() => Menu.LinkClick("https://example.com/more")));
    }

    [Fact]
    public void DeleteAllPrefsResetsEveryKeyAndUnlockedLevel()
    {
        Load("Menu");
        PlayerPrefs.SetInt("UnlockedLevel", 4);
        PlayerPrefs.SetInt("TotalEarning", 300);
        Menu.DeletaAllPrefs();
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("UnlockedLevel"), PlayerPrefs.GetInt("TotalEarning")));
        OpenLevels();
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
    }

    [Fact]
    public void BackAndMenuSound()
    {
        Load("Menu");
        Menu.BackButtonClick();
        Assert.False(Shown("MenuPanel"));
        Get<MenuSound>("MenuSound").PlayOneShot();
        Assert.True(Get<AudioSource>("MenuSound").isPlaying);
    }

    [Fact]
    public void LevelSelectionUnlocksButtonsUpToUnlockedLevel()
    {
        Load("Menu");
        // Opened once to seed UnlockedLevel, then reopened after it is set to 3: buttons for
        // levels 1 to 3 are unlocked and the fourth is locked.
        OpenLevels().gameObject.SetActive(false);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
        PlayerPrefs.SetInt("UnlockedLevel", 3);
        var levels = OpenLevels();
        Assert.Equal(new[] { true, true, true, false }, levels.levelButton.Take(4).Select(b => b.GetComponent<Button>().interactable));
    }

    [Fact]
    public void SelectedLevelAboveNineIsReset()
    {
        // Loaded with level 12; opening the panel resets it to 0.
        Load("Menu", 12);
        OpenLevels();
        Assert.Equal(0, LevelSelcectionScript.selectedLevelNumber);
    }

    [Fact]
    public void LevelButtonLoadsThatLevel()
    {
        Load("Menu");
        PlayerPrefs.SetInt("UnlockedLevel", 3);
        // Button 2 is within the 3 unlocked levels, so it selects level 2 and loads the game.
        OpenLevels().LevelButton(2);
        Assert.True(Shown("Loading"));
        Assert.Equal(2, LevelSelcectionScript.selectedLevelNumber);
        Engine.Run(2);
        Assert.NotNull(Find("GameManager"));
    }

    [Fact]
    public void LockedLevelButtonIsIgnored()
    {
        Load("Menu");
        // With only level 1 unlocked, button 5 does nothing: no Loading screen, no level change,
        // menu still loaded.
        OpenLevels().LevelButton(5);
        Engine.Run(2);
        Assert.False(Shown("Loading"));
        Assert.Equal(0, LevelSelcectionScript.selectedLevelNumber);
        Assert.NotNull(Find("MenuPanel"));
    }

    [Fact]
    public void LevelSelectionBackShowsVehicleSelection()
    {
        Load("Menu");
        OpenLevels().BackButtonClick();
        Assert.True(Shown("VehicleSelection"));
        Assert.False(Shown("LevelSelection"));
    }
}

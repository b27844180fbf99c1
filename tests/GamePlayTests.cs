/*
 * Plays the GamePlayRCC prisoner-bus level through its mission trigger, pick-up zone and drop-off
 * zone, each set off by the bus entering it, and checks what the player sees. StartMission, PickUp
 * and DriveToDropOff chain in that order. Load resets prefs, time scale, input and the selected
 * level before each test. Timed steps are checked by two asserts 0.2 s apart around the expected
 * moment.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class GamePlayTests : SceneTest
{
    /// <summary>
    /// Read afresh on each use, so after a reload it is the new manager; tests hold the old one to
    /// detect reloads.
    /// </summary>
    static GameManager Game => GameManager.instance;

    static GameObject Bus => Find("PrisonerBusOk1");

    static bool Controllable => Bus.GetComponent<RCC_CarControllerV3>().canControl;

    static string Timer => Get<Text>("TimeText").text;

    /// <summary>
    /// Set before the bus enters, because the countdown starts from it: 125.9 shows as 2:05.
    /// </summary>
    static void StartMission(float seconds = 120)
    {
        Get<LevelInfo>("MissionTrigger").levelTime = seconds;
        Engine.Enter(Find("MissionTrigger"), Bus);
    }

    /// <summary>After the mission starts, the bus takes the prisoners at the pick-up zone until it
    /// may drive again.</summary>
    static void PickUp()
    {
        StartMission();
        Game.OKbuttonClick();
        Engine.Enter(Find("PickUpZone"), Bus);
        // Pick-up ends only when control returns, several seconds after entering.
        Until(() => Controllable);
    }

    /// <summary>A loaded bus leaves, drives 6 s and enters the drop-off zone.</summary>
    static void DriveToDropOff()
    {
        Engine.Exit(Find("PickUpZone"), Bus);
        // In LeavingLoadedFreezesUnlessFinishObjectiveOk this call is what restores time scale 1
        // after a loaded bus freezes time about 3 s out of the zone.
        Game.FinishbjectiveOk();
        Engine.Run(6);
        Engine.Enter(Find("DropOffZone"), Bus);
    }

    [Fact]
    public void LevelStartShowsBusAndHandsPrisonersToTheZones()
    {
        Load("GamePlayRCC");
        Assert.False(Shown("Loading"));
        Assert.True(Shown("PauseButton") && Shown("PrisonerBusOk1") && Shown("HowToStartMissions"));
        Assert.False(Get<Text>("TimeText").enabled);
        // Listed in matching order; the drop-off test finds Prisoner1 ending at Point1.
        Assert.Equal(new[] { "Prisoner0", "Prisoner1" }, Game.getActivePrisoners().Select(p => p.name));
        Assert.Equal(new[] { "Point0", "Point1" }, Game.getPrisonerDestinationPoints().Select(p => p.name));
        // The static flag alone starts the completion sequence; the dialog shows between 5.8 and
        // 6.2 s later.
        PickDropManager.LevelComplete = true;
        Engine.Run(5.8f);
        Assert.False(Shown("LevelCompleteDialog"));
        Engine.Run(0.4f);
        Assert.True(Shown("LevelCompleteDialog"));
    }

    [Fact]
    public void MissionTriggerStartsTheMissionForEachLevelType()
    {
        // Reloads per type; each type gives the same start: objective text copied, timer on, and
        // the trigger's minimap item, collider and Marker off.
        foreach (var type in new[] { LevelType.Survival, LevelType.Escort, LevelType.Collectable, LevelType.Parking, LevelType.KillTarget })
        {
            Load("GamePlayRCC");
            Get<LevelInfo>("MissionTrigger").levelType = type;
            StartMission();
            Assert.Equal(Get<LevelInfo>("MissionTrigger").objectiveText, Game.objectIveText.text);
            Assert.True(Get<Text>("TimeText").enabled && Shown("TimeText") && Shown("ObjectivePoint"));
            Assert.False(Get<bl_MiniMapItem>("MissionTrigger").enabled || Get<BoxCollider>("MissionTrigger").enabled || Shown("Marker"));
            Assert.True(Shown("ObjectivePanel") && Shown("Enemies"));
        }
        Game.OKbuttonClick();
        Assert.False(Shown("ObjectivePanel"));
        Assert.True(Game.getCanCalculateTime());
        Find("PauseButton").SetActive(false);
        Find("ObjectivePanel").SetActive(true);
        Game.ObjectiveOk();
        Assert.False(Shown("ObjectivePanel"));
        Assert.True(Shown("PauseButton"));
    }

    [Fact]
    public void MissionTriggerIgnoresOtherTags()
    {
        Load("GamePlayRCC");
        // Tagged Thief, the bus is ignored and the trigger's collider stays enabled.
        Bus.tag = "Thief";
        StartMission();
        Assert.False(Shown("ObjectivePanel"));
        Assert.True(Get<BoxCollider>("MissionTrigger").enabled);
    }

    [Fact]
    public void TimerShowsMinutesAndSecondsCountingDown()
    {
        Load("GamePlayRCC");
        // The fraction is dropped: 125.9 s shows as 2:05, and ten seconds later 115.9 shows as
        // 1:55.
        StartMission(125.9f);
        Game.OKbuttonClick();
        Engine.Frame();
        Assert.Equal("2:05", Timer);
        Engine.Run(10);
        Assert.Equal("1:55", Timer);
    }

    [Fact]
    public void TimerShowsWholeSecondsUnderAMinuteThenTimesUp()
    {
        Load("GamePlayRCC");
        // Under a minute only whole seconds show, with a Sec suffix: 42.9 gives 42Sec.
        StartMission(42.9f);
        Game.OKbuttonClick();
        Engine.Frame();
        Assert.Equal("42Sec", Timer);
        // 43 s outruns the 42.9 s budget, so the time-up panel shows and time scale and volume
        // drop to zero.
        Engine.Run(43);
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.True(Shown("TimeUpPanel"));
        var game = Game;
        Game.Restart();
        Engine.Run(2.1f);
        Assert.NotSame(game, Game);
    }

    [Fact]
    public void PauseAlmostStopsTimeAndResumeRestartsIt()
    {
        Load("GamePlayRCC");
        // Pause slows time so far that after 30 s the 120.5 s budget still reads 2:00; Resume sets
        // time scale back to 1.
        StartMission(120.5f);
        Game.OKbuttonClick();
        Engine.Frame();
        Assert.Contains("Unity ad", Output(Game.PasueButtonClick));
        Assert.True(Shown("PausePanel"));
        Engine.Run(30);
        Assert.Equal("2:00", Timer);
        Assert.Contains("interstitial", Output(Game.Resume));
        Assert.False(Shown("PausePanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsAndMenuLoadsMenu()
    {
        Load("GamePlayRCC");
        var first = Game;
        // Loading shows at once; the manager is unchanged at 1.9 s and replaced by 2.1 s.
        Assert.Contains("interstitial", Output(Game.Restart));
        Assert.True(Shown("Loading"));
        Engine.Run(1.9f);
        Assert.Same(first, Game);
        Engine.Run(0.2f);
        Assert.NotSame(first, Game);
        Assert.Contains("Unity ad", Output(Game.Menu));
        Assert.True(Shown("Loading"));
        Engine.Run(2);
        Assert.NotNull(Find("MenuPanel"));
    }

    [Fact]
    public void PickUpSeatsPrisonersThenFreesTheBus()
    {
        Load("GamePlayRCC");
        // Seat1 is turned so the later check proves the prisoner takes the seat's rotation.
        Find("Seat1").transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        // Pick-up runs even without a started mission: fade on, control off, rigidbody frozen, bus
        // snapped to BusPose.
        Engine.Enter(Find("PickUpZone"), Bus);
        Assert.True(Shown("FadeImage"));
        Assert.False(Controllable);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Bus.GetComponent<Rigidbody>().constraints);
        Assert.Equal(Find("BusPose").transform.position, Bus.transform.position);
        // The doors are still shut at 1.1 s but open once Prisoner1 sits, which prints CanMove.
        Engine.Run(1.1f);
        Assert.False(Bus.GetComponent<Animator>().GetBool("openDoors"));
        Assert.True(Shown("Camera"));
        Assert.Contains("CanMove", Output(() => Until(() => Get<Animator>("Prisoner1").GetBool("canSit"))));
        Assert.True(Bus.GetComponent<Animator>().GetBool("openDoors"));
        Assert.Equal(Find("Seat1").transform.rotation, Find("Prisoner1").transform.rotation);
        // Prisoners join the bus 2.9 to 3.1 s after sitting; 1.8 to 2.0 s later control returns,
        // the bus unfreezes, and the doors, camera and Prisoner0's agent switch off.
        Engine.Run(2.9f);
        Assert.False(Find("Prisoners").transform.IsChildOf(Bus.transform));
        Engine.Run(0.2f);
        Assert.True(Find("Prisoners").transform.IsChildOf(Bus.transform));
        Engine.Run(1.8f);
        Assert.False(Controllable);
        Engine.Run(0.2f);
        Assert.True(Controllable);
        Assert.Equal(RigidbodyConstraints.None, Bus.GetComponent<Rigidbody>().constraints);
        Assert.False(Bus.GetComponent<Animator>().GetBool("openDoors") || Shown("Camera") || Get<NavMeshAgent>("Prisoner0").enabled);
        // Prisoner0 starts elsewhere, at (30, 0, 50), and still ends seated.
        Load("GamePlayRCC");
        Find("Prisoner0").transform.position = new Vector3(30, 0, 50);
        Engine.Enter(Find("PickUpZone"), Bus);
        Until(() => Controllable);
        Assert.True(Get<Animator>("Prisoner0").GetBool("canSit"));
    }

    [Fact]
    public void OtherBusIsSnappedToTheSecondPose()
    {
        Load("GamePlayRCC");
        // Renamed OtherBus, the bus is snapped to OtherBusPose instead.
        Bus.name = "OtherBus";
        Engine.Enter(Find("PickUpZone"), Find("OtherBus"));
        Assert.Equal(Find("OtherBusPose").transform.position, Find("OtherBus").transform.position);
    }

    [Fact]
    public void LeavingLoadedFreezesUnlessFinishObjectiveOk()
    {
        Load("GamePlayRCC");
        PickUp();
        // Leaving turns off the zone's collider; without FinishbjectiveOk, time scale falls to 0
        // between 2.9 and 3.1 s.
        Engine.Exit(Find("PickUpZone"), Bus);
        Assert.False(Get<BoxCollider>("PickUpZone").enabled);
        Engine.Run(2.9f);
        Assert.Equal(1, Time.timeScale);
        Engine.Run(0.2f);
        Assert.Equal(0, Time.timeScale);
        Game.FinishbjectiveOk();
        Assert.Equal(1, Time.timeScale);
        Assert.True(Get<Text>("TimeText").enabled);
    }

    [Fact]
    public void DropOffWalksPrisonersToTheJailAndEndsTheLevel()
    {
        Load("GamePlayRCC");
        PickUp();
        DriveToDropOff();
        // Drop-off on entry: fade on, control and zone collider off, bus frozen on the zone's
        // first child, doors open, prisoners unparented from the bus.
        Assert.True(Shown("FadeImage"));
        Assert.False(Controllable || Get<BoxCollider>("DropOffZone").enabled);
        Assert.Equal(RigidbodyConstraints.FreezeAll, Bus.GetComponent<Rigidbody>().constraints);
        Assert.Equal(Find("DropOffZone").transform.GetChild(0).position, Bus.transform.position);
        Assert.True(Bus.GetComponent<Animator>().GetBool("openDoors"));
        Assert.False(Find("Prisoners").transform.IsChildOf(Bus.transform));
        Engine.Frame();
        Assert.True(Shown("CameraDestination"));
        // Prisoner1 walks until isWalking clears, stopping within 0.001 of Point1.
        Until(() => !Get<Animator>("Prisoner1").GetBool("isWalking"));
        Assert.True((Find("Point1").transform.position - Find("Prisoner1").transform.position).magnitude < 1e-3f);
        // The level completes 1.1 to 1.3 s after Prisoner1 stops.
        Engine.Run(1.1f);
        Assert.False(PickDropManager.LevelComplete);
        Engine.Run(0.2f);
        Assert.True(PickDropManager.LevelComplete);
        Load("GamePlayRCC");
        // With Point0 moved to (40, 0, 100) the level still completes and Prisoner0 stops walking.
        Find("Point0").transform.position = new Vector3(40, 0, 100);
        PickUp();
        DriveToDropOff();
        Until(() => PickDropManager.LevelComplete);
        Assert.False(Get<Animator>("Prisoner0").GetBool("isWalking"));
    }

    [Fact]
    public void LevelCompleteAddsEarningsAndUnlocksTheNextLevel()
    {
        Load("GamePlayRCC");
        // After the wipe TotalEarning reads 0, so the reward of 150 and the unlock from 1 to 2
        // show directly.
        PlayerPrefs.SetInt("UnlockedLevel", 1);
        PickUp();
        DriveToDropOff();
        Until(() => PickDropManager.LevelComplete);
        Engine.Run(2.9f);
        Assert.False(Shown("LevelCompleteDialog"));
        Engine.Run(0.2f);
        Assert.True(Shown("LevelCompleteDialog"));
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.Equal((150, 2), (PlayerPrefs.GetInt("TotalEarning"), PlayerPrefs.GetInt("UnlockedLevel")));
        Assert.Equal("$ 150", Find("LevelCompleteDialog").transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
    }

    [Fact]
    public void ReplayedLevelUnlocksNothing()
    {
        Load("GamePlayRCC");
        // With level 0 selected and 3 already unlocked, nothing more is unlocked, but 150 is still
        // earned.
        PlayerPrefs.SetInt("UnlockedLevel", 3);
        PickDropManager.LevelComplete = true;
        Until(() => Shown("LevelCompleteDialog"));
        Assert.Equal((150, 3), (PlayerPrefs.GetInt("TotalEarning"), PlayerPrefs.GetInt("UnlockedLevel")));
    }

    [Fact]
    public void LastLevelShowsAllLevelsDialogAndNextLoadsNothing()
    {
        // Level 9 is treated as the last: the all-levels dialog replaces the usual one.
        Load("GamePlayRCC", 9);
        PlayerPrefs.SetInt("UnlockedLevel", 10);
        PickDropManager.LevelComplete = true;
        Until(() => Shown("AllLevelsCompleteDialog"));
        Assert.False(Shown("LevelCompleteDialog"));
        Assert.Equal(10, PlayerPrefs.GetInt("UnlockedLevel"));
        var game = Game;
        // Next here only prints a message; the same manager 2.1 s later shows no reload.
        Assert.Contains("All Levels COmpleted!", Output(() => { Game.NextButtonClick(); Engine.Run(2.1f); }));
        Assert.Same(game, Game);
    }

    [Fact]
    public void NextLoadsTheNextLevel()
    {
        Load("GamePlayRCC", 3);
        var game = Game;
        Assert.Contains("interstitial", Output(Game.NextButtonClick));
        // Next raises the selected level from 3 to 4 before the reload.
        Assert.Equal(4, LevelSelcectionScript.selectedLevelNumber);
        Engine.Run(2.1f);
        Assert.NotSame(game, Game);
    }

    [Fact]
    public void LevelFailedAndWastedStopTheGame()
    {
        Load("GamePlayRCC");
        // The failed dialog shows this stored total, not a reward.
        PlayerPrefs.SetInt("TotalEarning", 300);
        Assert.Contains("interstitial", Output(Game.LevelFailed));
        Assert.True(Shown("LevelFailedDialog"));
        Assert.Equal((0f, 0f, false), (Time.timeScale, AudioListener.volume, Shown("PauseButton")));
        Assert.Equal("$ 300", Find("LevelFailedDialog").transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text);
        Load("GamePlayRCC");
        var output = Output(Game.Wasted);
        Assert.Contains("interstitial", output);
        Assert.Contains("Wasted", output);
        Assert.True(Shown("WastedDialog"));
        Assert.Equal((0f, 0f, false), (Time.timeScale, AudioListener.volume, Shown("PauseButton")));
    }

    [Fact]
    public void GameSoundPlaysOnlyWhenPlayMusicIsTwo()
    {
        Load("GamePlayRCC");
        // Only PlayMusic 2 lets the manager's audio source play.
        PlayerPrefs.SetInt("PlayMusic", 1);
        Game.PlayOneShot();
        Assert.False(Get<AudioSource>("GameManager").isPlaying);
        PlayerPrefs.SetInt("PlayMusic", 2);
        Game.PlayOneShot();
        Assert.True(Get<AudioSource>("GameManager").isPlaying);
    }
}

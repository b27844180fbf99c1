// Does the engine's part: loads the scenes, runs frames of 0.1 s, and acts as the player would,
// printing after each step what the game shows. All results are the scripts' own.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Each Engine.Frame call here advances 0.1 s scaled by Time.timeScale, so Engine.Run(2, step) runs
// Math.Round(2 / 0.1) = 20 frames.
const float step = 0.1f;
// Show prints these names when they are active in the hierarchy. A name absent from the loaded
// scene gives null from Engine.Find and is left out, so one list serves both scenes.
string[] panels = { "Loading", "ExitDialog", "LevelSelection", "VehicleSelection", "HowToStartMissions", "PauseButton",
    "ObjectivePanel", "ObjectivePoint", "Enemies", "PausePanel", "FadeImage", "Camera", "CameraDestination", "HoseSpray(Clone)",
    "TimeUpPanel", "LevelCompleteDialog", "AllLevelsCompleteDialog", "LevelFailedDialog", "WastedDialog" };

void Show(string what)
{
    Console.WriteLine("-- " + what);
    Console.WriteLine("   shown: " + string.Join(", ", panels.Where(n => Engine.Find(n)?.activeInHierarchy == true)));
    var sound = Engine.Find("SoundButton");
    // SoundButton exists only in the Menu scene and PrisonerBusOk1 only in GamePlayRCC, so each
    // block prints in just one of them.
    if (sound != null)
        Console.WriteLine($"   sound sprite {sound.GetComponent<Image>().sprite?.name}, PlayMusic {PlayerPrefs.GetInt("PlayMusic")}");
    var bus = Engine.Find("PrisonerBusOk1");
    if (bus != null)
    {
        var timer = Engine.Find("TimeText").GetComponent<Text>();
        var p = bus.transform.position;
        Console.WriteLine($"   level {LevelSelcectionScript.selectedLevelNumber}, timer {(timer.enabled ? timer.text : "hidden")}, time scale {Time.timeScale}");
        Console.WriteLine($"   bus at ({p.x}, {p.z}), control {bus.GetComponent<RCC_CarControllerV3>().canControl}, "
            + $"{bus.GetComponent<Rigidbody>().constraints}, doors open {bus.GetComponent<Animator>().GetBool("openDoors")}, "
            + $"prisoners aboard {Engine.Find("Prisoners").transform.IsChildOf(bus.transform)}");
    }
    Console.WriteLine($"   UnlockedLevel {PlayerPrefs.GetInt("UnlockedLevel")}, TotalEarning {PlayerPrefs.GetInt("TotalEarning")}");
}

// The bus moves only while its car controller lets it, at 10 units a second.
void Drive(string place)
{
    var bus = Engine.Find("PrisonerBusOk1");
    var target = Engine.Find(place).transform.position;
    if (!bus.GetComponent<RCC_CarControllerV3>().canControl)
    {
        Console.WriteLine("   (the bus can't move)");
        return;
    }
    // Spends distance / 10 seconds in frames so that game time passes as on the road, then places
    // the bus on the target: from (0, 0) to MissionTrigger at (0, 20) that is 2 s, 20 frames.
    // Nothing on the way is met, so the calls after Drive send the trigger and collision messages
    // themselves.
    Engine.Run((target - bus.transform.position).magnitude / 10, step);
    bus.transform.position = target;
}

void Until(Func<bool> done)
{
    // Stops as soon as done returns true, or after 1000 frames (100 s of real time at this step),
    // and goes on without notice if the condition never holds.
    for (int i = 0; i < 1000 && !done(); i++)
        Engine.Frame(step);
}

Scenes.Register();
Engine.LoadScene("Menu");
// LoadScene sends only Awake and OnEnable; this frame runs Start and the first Update.
Engine.Frame(step);
Show("menu opened");
var menu = Engine.Find("MenuPanel").GetComponent<MainMenuScript>();
// The toggle state is set before SoundToggle is called, as a click changes it before its handler
// runs.
menu.soundButton.isOn = true;
menu.SoundToggle();
Engine.Frame(step);
Show("sound toggled off");
menu.soundButton.isOn = false;
menu.SoundToggle();
Engine.Frame(step);
Show("sound toggled on");
// Escape is held for exactly one frame, so Input.GetKey sees it only in that frame's Updates.
Input.keys.Add(KeyCode.Escape);
Engine.Frame(step);
Input.keys.Clear();
Show("Escape pressed on the phone");
menu.ExitDialogNoButton();
Show("exit dialog: No");

// Activating LevelSelection outside a load sends Awake and OnEnable at once to its components and
// to those of its active Level buttons.
Engine.Find("LevelSelection").SetActive(true);
var levels = Engine.Find("LevelSelection").GetComponent<LevelSelcectionScript>();
Show("level selection opened, buttons interactable: "
    + string.Join(" ", levels.levelButton.Select(b => b.GetComponent<Button>().interactable ? "1" : "0")));
levels.LevelButton(5);
Show("locked level 5 pressed");
levels.LevelButton(0);
Show("level 0 pressed");
Engine.Run(2, step);
Show("GamePlayRCC loaded");

var game = GameManager.instance;
Drive("MissionTrigger");
// Meet delivers this only while MissionTrigger is active with an enabled collider, and it passes
// the bus's BoxCollider as the other collider.
Engine.Enter(Engine.Find("MissionTrigger"), Engine.Find("PrisonerBusOk1"));
Show("bus entered the mission trigger: " + game.objectIveText.text);
game.OKbuttonClick();
Engine.Run(5, step);
Show("OK pressed, 5 s later");
game.PasueButtonClick();
Engine.Run(5, step);
Show("paused for 5 s");
game.Resume();
Show("resumed");
Drive("Hydrant");
Engine.Collide(Engine.Find("Hydrant"), Engine.Find("PrisonerBusOk1"));
Show("hydrant hit");

Drive("PickUpZone");
Engine.Enter(Engine.Find("PickUpZone"), Engine.Find("PrisonerBusOk1"));
Show("bus entered the pick-up zone");
Until(() => Engine.Find("Prisoner1").GetComponent<Animator>().GetBool("canSit"));
Show("prisoners seated");
Until(() => Engine.Find("PrisonerBusOk1").GetComponent<RCC_CarControllerV3>().canControl);
Show("bus free to drive");
Drive("JailGate");
Engine.Exit(Engine.Find("PickUpZone"), Engine.Find("PrisonerBusOk1"));
game.FinishbjectiveOk();
Engine.Run(3, step);
Show("left the pick-up zone, finish-objective OK pressed, 3 s later");
Engine.Enter(Engine.Find("JailGate"), Engine.Find("PrisonerBusOk1"));
Console.WriteLine("   jail gate playJailAnimations: " + Engine.Find("JailGate").GetComponent<Animator>().GetBool("playJailAnimations"));

Drive("DropOffZone");
Engine.Enter(Engine.Find("DropOffZone"), Engine.Find("PrisonerBusOk1"));
Show("bus entered the drop-off zone");
Until(() => Engine.Find("LevelCompleteDialog").activeSelf);
// All four dialogs have a child named Earnings. Engine.Find returns the first in creation order,
// which is LevelCompleteDialog's, built first in Scenes.
Show("level complete, dialog text " + Engine.Find("Earnings").GetComponent<Text>().text);
game.NextButtonClick();
Engine.Run(2, step);
Show("Next pressed, 2 s later");

/*
 * Registers a builder for each of the two scenes. Engine.LoadScene runs a builder with its loading
 * flag set, so components added here get no Awake until every field below is wired. Once the
 * builder returns, the components on objects active in the hierarchy get Awake and OnEnable. Each
 * builder creates objects through Go, adds the components that the scripts look up by type or
 * name, and hands objects to the scripts' public fields. Objects that the game shows later are
 * built inactive, so they wake only when a script activates them.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes that the scripts load, as the engine's scene files would: the objects that
/// the scripts' fields and lookups need, with those fields set.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("GamePlayRCC", GamePlay);
    }

    /// <summary>
    /// The parent is set before the position, so x and z are world coordinates and the stored
    /// offset makes the child follow its parent: Seat0 at (1, 0) under the bus at the origin stays
    /// 1 unit to its side. Activation is set last, and during a load it sends no messages.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true, float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.position = new Vector3(x, 0, z);
        go.SetActive(active);
        return go;
    }

    static void Menu()
    {
        var camera = Go("Main Camera");
        // Camera.main looks for an enabled Camera on an active object with this tag.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>().enabled = false;
        Go("Ads").AddComponent<AdsController>();
        // The same inactive Loading object is handed to both MainMenuScript and
        // LevelSelcectionScript.
        var loading = Go("Loading", null, false);

        var panel = Go("MenuPanel");
        var menu = panel.AddComponent<MainMenuScript>();
        menu.menuPanel = panel;
        menu.exitDialog = Go("ExitDialog", panel, false);
        var sound = Go("SoundButton", panel);
        menu.soundButton = sound.AddComponent<Toggle>();
        sound.AddComponent<Image>();
        menu.soundOnImage = new Sprite { name = "SoundOn" };
        menu.soundOffImage = new Sprite { name = "SoundOff" };
        menu.loading = loading;
        var music = Go("MenuSound");
        music.AddComponent<AudioSource>();
        music.AddComponent<MenuSound>();

        // The ten Level buttons are active themselves but inactive in the hierarchy until
        // LevelSelection is activated, and they start non-interactable.
        var levels = Go("LevelSelection", null, false).AddComponent<LevelSelcectionScript>();
        levels.levelButton = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            levels.levelButton[i] = Go("Level" + i, levels.gameObject);
            levels.levelButton[i].AddComponent<Button>().interactable = false;
        }
        levels.vehcileSelectionpanel = Go("VehicleSelection", null, false);
        levels.loading = loading;
    }

    /// <summary>A dialog whose earnings Text is at child 1, child 0, child 0.</summary>
    static GameObject Dialog(string name)
    {
        var dialog = Go(name, null, false);
        Go("Title", dialog);
        // The innermost Go runs first, so Box is created after Title and becomes child 1, Panel
        // goes under Box and Earnings under Panel.
        Go("Earnings", Go("Panel", Go("Box", dialog))).AddComponent<Text>();
        return dialog;
    }

    static GameObject Zone(string name, float z)
    {
        var zone = Go(name, null, true, 0, z);
        zone.AddComponent<BoxCollider>();
        zone.AddComponent<PickDropManager>();
        // Both poses keep the zone's z: BusPose at (0, z) and OtherBusPose at (5, z).
        Go("BusPose", zone, true, 0, z);
        Go("OtherBusPose", zone, true, 5, z);
        return zone;
    }

    static void GamePlay()
    {
        var camera = Go("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Go("Admob").AddComponent<AdmobScript>();

        var bus = Go("PrisonerBusOk1");
        // LevelInfo checks this Player tag, and Engine.Enter passes the BoxCollider added below as
        // the bus's collider.
        bus.tag = "Player";
        bus.AddComponent<Animator>();
        bus.AddComponent<Rigidbody>();
        bus.AddComponent<BoxCollider>();
        bus.AddComponent<RCC_CarControllerV3>();
        Go("Camera", bus, false);
        Go("CameraDestination", bus, false);
        var seats = Go("PrisonerSeats", bus);
        Go("Seat0", seats, true, 1, 0);
        Go("Seat1", seats, true, 1, -1);

        // The Prisoners parent starts at the pick-up zone, z 50, not under the bus; Program prints
        // whether it has become a child of the bus.
        var prisoners = Go("Prisoners", null, true, 4, 50);
        for (int i = 0; i < 2; i++)
        {
            var prisoner = Go("Prisoner" + i, prisoners, true, 4 + i, 50);
            prisoner.AddComponent<Animator>();
            prisoner.AddComponent<NavMeshAgent>();
            prisoner.AddComponent<PrisonerAnimationController>();
        }
        var points = Go("DestinationPoints", null, true, 0, 100);
        Go("Point0", points, true, 6, 100);
        Go("Point1", points, true, 6, 102);

        // The mission trigger sits 20 units ahead of the bus, and its inactive ObjectivePoint at z
        // 50 lies on the pick-up zone.
        var trigger = Go("MissionTrigger", null, true, 0, 20);
        var level = trigger.AddComponent<LevelInfo>();
        level.objectiveText = "Pick up the prisoners and take them to the jail";
        level.levelType = LevelType.Escort;
        level.levelTime = 120;
        level.objectivePoint = Go("ObjectivePoint", null, false, 0, 50);
        level.enemiesParent = Go("Enemies", null, false);
        trigger.AddComponent<bl_MiniMapItem>();
        trigger.AddComponent<BoxCollider>();
        Go("Marker", trigger);
        Zone("PickUpZone", 50);
        Zone("DropOffZone", 100);

        var fade = Go("FadeImage", null, false);
        fade.AddComponent<Image>();
        fade.AddComponent<ImageFade>();

        var game = Go("GameManager");
        game.AddComponent<AudioSource>();
        var manager = game.AddComponent<GameManager>();
        manager.playercar = bus;
        manager.howToStartMissions = Go("HowToStartMissions", null, false);
        manager.prisonerParent = prisoners;
        manager.prisonerDestinationParent = points;
        manager.pasuePanel = Go("PausePanel", null, false);
        manager.pauseButton = Go("PauseButton", null, false);
        manager.loading = Go("Loading");
        manager.levelCompleteDialog = Dialog("LevelCompleteDialog");
        manager.allLevelsCompleteDialog = Dialog("AllLevelsCompleteDialog");
        manager.levelFialedDialog = Dialog("LevelFailedDialog");
        manager.wastedDialog = Dialog("WastedDialog");
        manager.levelTimeUp = Go("TimeUpPanel", null, false);
        manager.levelObjective = Go("ObjectivePanel", null, false);
        // The objective Text sits on ObjectivePanel itself, so it shows and hides with that panel.
        manager.objectIveText = manager.levelObjective.AddComponent<Text>();
        manager.fadeImage = fade;
        manager.timeText = Go("TimeText").AddComponent<Text>();

        var hydrant = Go("Hydrant", null, true, 3, 30);
        hydrant.AddComponent<MeshRenderer>();
        hydrant.AddComponent<BoxCollider>();
        hydrant.AddComponent<HydrantCollision>().hoseParticles = Go("HoseSpray", null, true, 0, -50);
        // The gate at z 95 lies between the zones at 50 and 100, so Drive from (0, 50) covers 45
        // units at 10 a second, which is 4.5 s of frames.
        var gate = Go("JailGate", null, true, 0, 95);
        gate.AddComponent<Animator>();
        gate.AddComponent<BoxCollider>();
        gate.AddComponent<JailAnimation>();
        var lights = Go("PoliceLights");
        lights.AddComponent<LightBlink>().lights = new[] { Go("RedLight", lights), Go("BlueLight", lights) };
        Go("Arrow").AddComponent<RotateTowardsTouch>().strength = 5;
        Go("Pendulum").AddComponent<Pendulum>();
    }
}

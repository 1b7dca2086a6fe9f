/*
 * Builds each scene's objects in code and sets their fields by hand. Init makes the persistent
 * systems root and a separate LoadScene object pointed at the menu scene. Menu makes a camera, the
 * environment and the menu controller with its gift, settings, promote and shop buttons. Game
 * makes a camera that rides a follow object, the level generator, the game and gameplay
 * controllers with four start positions and the HUD, then the power buttons. Button wires a click
 * to a named method through ButtonCall, and Countdown writes the pre-race count from the countdown
 * animator's Start flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene builders: each scene holds the objects its scripts look up, bind or find.
/// </summary>
public static partial class Scenes
{
    // The persistent systems live on one root kept across loads (AudioSystem keeps it), and
    // LoadScene opens the menu.
    public static void Init()
    {
        GameObject systems = Build.Child(null, "Systems");
        Build.Fill(Build.Add<AudioSystem>(systems));
        SceneSystem scene = Build.Add<SceneSystem>(systems);
        scene.m_animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        scene.m_time = 0.5f;
        Build.Fill(scene);
        // m_rootFlash is not assigned by hand here, so it is touched only after Build.Fill, and it
        // starts hidden.
        scene.m_rootFlash.SetActive(false);
        Build.Add<NetworkSystem>(systems);
        Build.Add<GiftSystem>(systems);
        Build.Add<DailyOfferSystem>(systems);
        Build.Add<RewardSystem>(systems);
        Build.Add<RaceSystem>(systems);
        Build.Add<IAPSystem>(systems);
        LoadScene load = Build.Add<LoadScene>(Build.Child(null, "LoadScene"));
        load.m_sceneName = "SceneMenu";
        load.m_autoLoad = 1;
    }

    public static void Menu()
    {
        // With no parent the menu camera stays where it is made; in Game the camera is a child of
        // the follow object instead.
        MainCamera(null);
        EnvironmentController environment = Build.Add<EnvironmentController>(Build.Child(null, "Environment"));
        environment.m_useLeagueEnv = true;
        Build.Fill(environment);

        GameObject menu = Build.Child(null, "Menu");
        MenuController controller = Build.Add<MenuController>(menu);
        GameObject panel = Build.Child(menu, "Panel");
        Build.Child(Build.Child(panel, "RootTop"), "Currency");
        GameObject bottom = Build.Child(panel, "BottomRoot");
        Gift(bottom);
        GameObject promote = Build.Child(bottom, "Promote");
        Button(menu, "Play", controller, "Play");
        Settings(menu);
        controller.m_collection = Resources.Load<GameObject>("Collection");
        controller.m_prefabSkinSpecialUnlocked = Bloop.Game.Data.m_skinUnlocked;
        controller.m_ftue = new List<GameObject>();
        // The order matters: index 0 is the daily promote, whose Daily child holds the shop card
        // read into m_dailyDisplay.
        controller.m_promote = new List<GameObject> { Build.Child(promote, "PromoteDaily"), Build.Child(promote, "PromoteVip"), Build.Child(promote, "PromoteShop") };
        controller.m_dailyDisplay = ShopItem(Build.Child(controller.m_promote[0], "Daily"));
        // This must come after m_promote is filled, since ShopButtons wires a button on each
        // promote in that list; an empty list would leave only the shop button.
        ShopButtons(menu, controller);
        Build.Fill(controller);
    }

    public static void Game()
    {
        FollowTarget follow = Build.Add<FollowTarget>(Build.Child(null, "Follow"));
        follow.m_camera = true;
        follow.m_coef = new Vector3(1, 1, 0);
        follow.m_offset = new Vector3(4, 0, -10);
        follow.m_maxY = 10;
        follow.m_posMaxY = 4;
        follow.m_orthographicSizeMin = 6;
        follow.m_orthographicSizeMax = 9;
        // As a child of the follow object, the camera moves with that object's transform.
        Camera camera = MainCamera(follow.gameObject);

        EnvironmentController environment = Build.Add<EnvironmentController>(Build.Child(null, "Environment"));
        environment.m_rootCamera = camera.transform;
        Build.Fill(environment);

        // PatternGenerator wakes before GameplayController, whose Awake builds the level with it.
        PatternGenerator generator = Build.Add<PatternGenerator>(Build.Child(null, "Level"));
        generator.m_segmentBorderPrefab = Resources.Load<GameObject>("SegmentBorder").GetComponent<MeshFilter>();
        generator.m_segmentPlanPrefab = Resources.Load<GameObject>("SegmentPlan").GetComponent<MeshFilter>();
        generator.m_data = Resources.Load<PatternData>("PatternData");
        generator._easyWeight = 2;
        generator._normalWeight = 2;
        generator._hardWeight = 1;

        GameObject game = Build.Child(null, "Game");
        Build.Add<PowerSystem>(game);
        Build.Add<ScreenshotSystem>(game);
        Build.Add<NativeShare>(game);
        GameController controller = Build.Add<GameController>(game);
        controller.m_gameOver = Resources.Load<GameObject>("GameOver");
        controller.m_start = Build.Add<Animator>(Build.Child(game, "Countdown"));
        Build.Add<Countdown>(controller.m_start.gameObject).m_text = Build.Add<Text>(controller.m_start.gameObject);

        GameObject hud = Build.Child(null, "Hud");
        Build.Add<DisableOnPopup>(hud);
        GameplayController gameplay = Build.Add<GameplayController>(game);
        gameplay.m_patternGenerator = generator;
        gameplay.m_opponentData = Resources.Load<OpponentData>("OpponentData");
        gameplay.m_playerPrefab = Resources.Load<GameObject>("BlobPlayer");
        gameplay.m_opponentPrefab = Resources.Load<GameObject>("BlobOpponent");
        gameplay.m_raceBarOpponentPrefab = Resources.Load<GameObject>("RaceBarOpponent");
        gameplay.m_positions = new List<Transform>();
        GameObject start = Build.Child(game, "StartPositions");
        for (int i = 0; i < 4; i++)
        {
            Transform position = Build.Child(start, "Start" + i).transform;
            // These are four slots in a row: i from 0 to 3 gives x = 2, 3.5, 5 and 6.5, all at y =
            // 3.
            position.position = new Vector3(2 + 1.5f * i, 3, 0);
            gameplay.m_positions.Add(position);
        }
        gameplay.m_follow = follow;
        gameplay.m_playerController = Build.Add<PlayerController>(Build.Child(hud, "TouchPanel"));
        gameplay.m_raceBarRoot = Build.Child(hud, "RaceBar");
        gameplay.m_raceBarOpponentParent = Build.Add<RectTransform>(Build.Child(gameplay.m_raceBarRoot, "Opponents"));
        gameplay.m_raceBar = Build.Add<Slider>(Build.Child(gameplay.m_raceBarRoot, "Bar"));
        gameplay.m_racePositionText = Build.Add<Text>(Build.Child(gameplay.m_raceBarRoot, "Position"));
        gameplay.m_racePositionOrdinalText = Build.Add<Text>(Build.Child(gameplay.m_raceBarRoot, "PositionOrdinal"));
        // RaceView reads m_stains[0] every frame, so the list needs at least one entry; starting
        // inactive makes RaceView report "none" until something turns it on.
        gameplay.m_stains = new List<ParticleSystem> { Build.Add<ParticleSystem>(Build.Child(hud, "Stain")) };
        gameplay.m_stains[0].gameObject.SetActive(false);
        Build.Fill(gameplay);
        // Powers puts RaceView on the HUD and hands it this gameplay object, whose stain list was
        // set above.
        Powers(hud, gameplay);
    }

    static Camera MainCamera(GameObject p_parent)
    {
        GameObject go = Build.Child(p_parent, "Main Camera");
        // The tag makes this the camera that Camera.main returns.
        go.tag = "MainCamera";
        Camera camera = Build.Add<Camera>(go);
        // The brightness blur is filled but left disabled, so it does nothing until something
        // enables it.
        Build.Fill(Build.Add<BlurBrightness>(go)).enabled = false;
        Build.Add<BlurSystem>(go);
        return camera;
    }

    // A button that calls p_method on p_target when clicked; a null name puts it on p_parent itself.
    public static GameObject Button(GameObject p_parent, string p_name, Component p_target, string p_method, string p_arg = null)
    {
        GameObject go = p_name == null ? p_parent : Build.Child(p_parent, p_name);
        Build.Add<Button>(go);
        ButtonCall call = Build.Add<ButtonCall>(go);
        call.m_target = p_target;
        call.m_method = p_method;
        call.m_arg = p_arg;
        return go;
    }

    // A shop card display with the displays it holds filled too.
    public static ShopItemDisplay ShopItem(GameObject p_go)
    {
        // The card's own displays are not assigned by hand, so they are used only after this first
        // Fill.
        ShopItemDisplay display = Build.Fill(Build.Add<ShopItemDisplay>(p_go));
        // m_stars gets an empty list, with no star objects in it.
        Build.Fill(display.m_powerDisplay).m_stars = new List<GameObject>();
        Build.Fill(display.m_skinSettingDisplay);
        Build.Fill(display.m_buttonDisplay);
        display.m_animation.clip = new AnimationClip();
        return display;
    }
}

/// <summary>
/// Stands for the clip that the countdown animator's "Start" trigger plays, which the stand-in
/// engine does not play: 3, 2, 1 over the 2.5 s before the race, then GO.
/// </summary>
public class Countdown : MonoBehaviour
{
    public Text m_text;

    /// <summary>
    /// A value of -1 means the count has not begun. It becomes 0 on the first frame the animator's
    /// Start bool reads true and is never reset, so the count runs once per object.
    /// </summary>
    float _time = -1;

    void Update()
    {
        // This needs an Animator on the same object; Game adds this component beside
        // controller.m_start's Animator.
        if (_time < 0 && GetComponent<Animator>().GetBool("Start"))
        {
            _time = 0;
        }
        // Once 3.5 s have passed, the text is left empty and no longer changes.
        if (_time >= 0 && _time < 3.5f)
        {
            _time += Time.deltaTime;
            // Worked example: at 0.5 s, 0.5 / 2.5 * 3 = 0.6, which casts to 0 and shows 3; at 1.0
            // s it is 1.2 and shows 2; at 2.0 s it is 2.4 and shows 1; at 2.5 s it would show 0
            // unless the race has started. Each digit lasts about 0.83 s, and GO replaces the
            // digit as soon as GameController.IsStarted is true.
            m_text.text = _time >= 3.5f ? string.Empty : GameController.IsStarted ? "GO" : (3 - (int)(_time / 2.5f * 3)).ToString();
        }
    }
}

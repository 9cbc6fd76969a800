// The host's two scenes, built in code: "Loading" and "Main", with every object, component, wired
// field, prefab, placeholder texture and named sound clip that the scripts use or look up.
// The screen is 320 x 480; the camera's view is 3.2 x 4.8 units, 100 pixels a unit.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Level builders run when the engine loads the level of that name; everything they create is found
/// by the scripts through wired fields, names and tags.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Height of the coin spawn points, and where Host.Step sets each new coin before sending it a
    /// floor collision.
    /// </summary>
    public const float COIN_Y = 0.1f;
    static readonly Vector3 CAMERA = new Vector3(0, 2.2f, -4);
    /// <summary>
    /// Its length is about 1 (0.5² + 0.866² ≈ 1), so the depth given to Pixel is in world units.
    /// </summary>
    static readonly Vector3 FORWARD = new Vector3(0, -0.5f, 0.866f);   // +z tilted down 30 degrees
    /// <summary>
    /// A collection's index in this list is its row in BuildCollections; each name is also its
    /// row's object name and the prefix of its items.
    /// </summary>
    static readonly string[] COLLECTIONS = { "Bears", "Dice", "Gems", "Hearts", "Whistles", "Yo-Yos", "Umbrellas", "Sunglasses", "Fish", "Puppy" };

    public static void Register()
    {
        // 320 x 480 matches Pixel's mapping of 100 pixels a unit over a 3.2 x 4.8 view.
        Screen.width = 320;
        Screen.height = 480;
        // Host.Start loads "Loading", which runs BuildLoading.
        Engine.RegisterLevel("Loading", BuildLoading);
        Engine.RegisterLevel("Main", BuildMain);
    }

    /// <summary>Where the ray from screen pixel (x, y) is after the given depth.</summary>
    static Vector3 Pixel(float x, float y, float depth) => new Vector3(x / 100 - 1.6f, y / 100 - 2.4f, 0) + new Vector3(0, CAMERA.y, CAMERA.z) + FORWARD * depth;

    /// <summary>
    /// The parent is set first, and the position given is then the object's world position;
    /// components are added in the order given.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        foreach (var type in components)
            gameObject.AddComponent(type);
        return gameObject;
    }

    static T Get<T>(GameObject gameObject) where T : Component => (T)gameObject.GetComponent(typeof(T));

    /// <summary>
    /// Inactive texts still exist among the scene objects, so Report tracks them as out of view
    /// until they are shown.
    /// </summary>
    static GameObject Text(string name, string text, Transform parent, Vector3 position, bool active = true)
    {
        var gameObject = Make(name, parent, position, typeof(TextMesh), typeof(Renderer));
        Get<TextMesh>(gameObject).text = text;
        gameObject.active = active;
        return gameObject;
    }

    static GameObject Box(GameObject gameObject, float x, float y, float z, bool box = true)
    {
        // With box false the object gets a plain Collider rather than a BoxCollider; the scale is
        // the size given.
        gameObject.AddComponent(box ? typeof(BoxCollider) : typeof(Collider));
        gameObject.transform.localScale = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>A labelled button at a pixel of a menu screen that the strip at x shows.</summary>
    static GameObject Button(string name, string label, Transform screen, float stripX, float x, float y, float width = 0.8f) =>
        Box(Text(name, label, screen, Pixel(x, y, 0.2f) - new Vector3(stripX, 0, 0)), width, 0.3f, 0.1f);

    static Transform MenuScreen(string name, Transform strip, float stripX, params Type[] components)
    {
        // The screen sits at the view's centre pixel, 0.5 deep, moved left by stripX: with stripX
        // 5, Pixel(160, 240, 0.5) = (0, 1.95, -3.567) becomes (-5, 1.95, -3.567), and moving the
        // strip by +5 centres it. At 3.4 x 5.2 it is larger than the 3.2 x 4.8 view.
        var screen = Box(Make(name, strip, Pixel(160, 240, 0.5f) - new Vector3(stripX, 0, 0), components.Append(typeof(Renderer)).ToArray()), 3.4f, 5.2f, 0.1f);
        // The tag lets Host.Report name the screen that is in view.
        screen.tag = "Screen";
        return screen.transform;
    }

    /// <summary>
    /// Names run from 0, so Textures("ad_", 4) gives ad_0 to ad_3.
    /// </summary>
    static Texture[] Textures(string name, int count) => Enumerable.Range(0, count).Select(i => new Texture { name = name + i }).ToArray();

    static ArrowPrompt Prompt(string name, string message, Transform parent, Vector3 position)
    {
        // The root, circle, arrow pivot, arrow and message all start at one position; the arrow
        // hangs under the pivot.
        var root = Make(name, parent, position, typeof(ArrowPrompt));
        var prompt = Get<ArrowPrompt>(root);
        prompt.OBJ_CIRCLE = Make("Circle", root.transform, position, typeof(Renderer));
        var pivot = Make("Arrow_Pivot", root.transform, position);
        prompt.OBJ_ARROW = Make("Arrow", pivot.transform, position, typeof(Renderer));
        prompt.TEXT_MESSAGE = Get<TextMesh>(Text(name + "_Message", message, root.transform, position));
        // Deactivated after all its children are made, so the whole prompt starts hidden.
        root.SetActiveRecursively(false);
        return prompt;
    }

    static void BuildLoading()
    {
        // Unlike Main's camera, this one is not rotated; an orthographic size of 2.4 is half the
        // 4.8-unit view height.
        var camera = Make("Main Camera", null, CAMERA, typeof(Camera));
        Get<Camera>(camera).orthographicSize = 2.4f;
        var loading = Make("Loading", null, Vector3.zero, typeof(Loading));
        // The loading text starts empty at the view's centre.
        Get<Loading>(loading).TEXT_LOADING = Get<TextMesh>(Text("Text_Loading", "", loading.transform, Pixel(160, 240, 0.2f)));
    }

    static void BuildMain()
    {
        // The camera, with the heads-up texts that stay in view.
        var cameraObject = Make("Main Camera", null, CAMERA, typeof(Camera), typeof(Spawner));
        // The 30-degree tilt about x matches FORWARD, so Pixel's rays follow the view.
        cameraObject.transform.eulerAngles = new Vector3(30, 0, 0);
        Get<Camera>(cameraObject).orthographicSize = 2.4f;
        // The HUD texts and effects are children of the camera.
        Transform hud = cameraObject.transform;
        var spawner = Get<Spawner>(cameraObject);

        // The board: floor, drop locations, plow, hole fillers, spawn points, tap hints.
        var board = Make("Board", null, Vector3.zero).transform;
        // The floor is 2.6 wide and 4 deep; Host finds it by the name MBP_Floor to land new coins,
        // and it is also the game's floor button.
        var floor = Box(Make("MBP_Floor", board, new Vector3(0, 0, -0.4f)), 2.6f, 0.1f, 4);
        // The two drop areas each cover half of the 2.6-unit width, centred at x ±0.65.
        var dropLeft = Box(Make("Coin_Drop_Left", board, new Vector3(-0.65f, 0.45f, 1.6f)), 1.3f, 0.3f, 2);
        var dropRight = Box(Make("Coin_Drop_Right", board, new Vector3(0.65f, 0.45f, 1.6f)), 1.3f, 0.3f, 2);
        // The plow has a BoxCollider, a Rigidbody and a Renderer.
        var plow = Box(Make("Plow", board, new Vector3(0, 0.15f, 1), typeof(Plow), typeof(Rigidbody), typeof(Renderer)), 2.6f, 0.2f, 0.2f);
        var holeFillers = Make("Hole_Fillers", board, new Vector3(0, 0.1f, 1.2f), typeof(Renderer));
        var coinSpawn = Make("Coin_Spawn", board, new Vector3(-0.83f, COIN_Y, -1));
        var giantSpawn = Make("Giant_Coin_Spawn", board, new Vector3(0, COIN_Y, 1.2f));
        // Passed to BuildCollections for the collection manager.
        var trinketSpawn = Make("Trinket_Spawn", board, new Vector3(0, 0.3f, 1.3f));

        // Coin prefabs: gold, gold with a box collider, and twelve specials whose type is their index.
        GameObject CoinPrefab(string name, int type, bool box, float size)
        {
            // A coin is flat, size x 0.05 x size, turned into an engine prefab after its
            // components are set up; box picks a BoxCollider over a plain Collider.
            var coin = Engine.MakePrefab(Box(Make(name, null, Vector3.zero, typeof(Coin), typeof(Rigidbody), typeof(Renderer), typeof(ParticleEmitter)), size, 0.05f, size, box));
            var script = Get<Coin>(coin);
            // The type is the coin's index: plain gold coins get 0.
            script.m_coin_type = type;
            script.EMITTER_FX = Get<ParticleEmitter>(coin);
            script.COLLIDER = Get<Collider>(coin);
            return coin;
        }
        // Index is the coin type: Gold 0, Blue 1, and on to Giant 11.
        string[] specials = { "Gold", "Blue", "Red", "Teal", "Silver", "Gift", "XP15", "XP30", "XP50", "XP75", "XP100", "Giant" };
        spawner.PREFAB_GOLD_COIN = CoinPrefab("Gold_Coin", 0, false, 0.3f);
        spawner.PREFAB_GOLD_COIN_W_BOX = CoinPrefab("Gold_Coin_Box", 0, true, 0.3f);
        // Only Giant, at index 11, is 0.8 wide; the rest are 0.3, and the special Gold shares type
        // 0 with the plain gold prefabs.
        spawner.A_SPECIAL_COIN_PREFABS = specials.Select((s, i) => CoinPrefab(s + "_Coin", i, false, i == 11 ? 0.8f : 0.3f)).ToArray();
        spawner.TRANS_COIN_SPAWN = coinSpawn.transform;
        spawner.TRANS_GIANT_COIN_SPAWN = giantSpawn.transform;
        // The floor was built with a BoxCollider, as Box adds one by default.
        spawner.COLLIDER_FLOOR = Get<BoxCollider>(floor);

        // The managers.
        var managers = Make("Game_Manager", null, Vector3.zero, typeof(sGame), typeof(Menus), typeof(Sound), typeof(AudioSource),
                            typeof(TimeScript), typeof(Progression), typeof(TapjoyScript));
        var sound = Get<Sound>(managers);
        sound.AUDIO_SOURCE = Get<AudioSource>(managers);
        // Each public AudioClip field of Sound gets a clip named after the field without its first
        // four characters, lower-cased: a field named SFX_Coin would get "coin".
        foreach (var field in typeof(Sound).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(sound, new AudioClip { name = field.Name.Substring(4).ToLowerInvariant() });

        // The pan at the front, with its trigger, the pan player and the tutorial pop-ups.
        var pan = Box(Make("Pan", null, new Vector3(0, -0.2f, -2.6f), typeof(Pan_Player), typeof(TutorialPopup)), 3, 0.2f, 0.6f);
        var tutorial = Get<TutorialPopup>(pan);
        // All three tutorial prompts share one HUD pixel; each starts hidden from Prompt.
        tutorial.S_PROMPT_TRY_TAPPING = Prompt("Prompt_Try_Tapping", "Tip: try tapping", hud, Pixel(160, 200, 0.1f));
        tutorial.S_PROMPT_DOUBLE_TRIPLE = Prompt("Prompt_Triple_Coin", "Tip: triple coins", hud, Pixel(160, 200, 0.1f));
        tutorial.S_PROMPT_COIN_ATTACK = Prompt("Prompt_Coin_Attack", "Tip: coin attack", hud, Pixel(160, 200, 0.1f));

        // Heads-up texts: coins, regen timer, dots, level and XP, messages that move in and out of view.
        var game = Get<sGame>(managers);
        // The game manager and the spawner hold the same gold prefabs.
        game.PREFAB_GOLD_COIN = spawner.PREFAB_GOLD_COIN;
        game.PREFAB_GOLD_COIN_W_BOX = spawner.PREFAB_GOLD_COIN_W_BOX;
        game.OBJ_FLOOR_BUTTON = floor;
        game.OBJ_PLOW = plow;
        game.COIN_DROP_LOCATION_OBJECTS = new[] { dropLeft, dropRight };
        // The five tap hints sit on the board and start inactive.
        game.OBJ_T_TAP_HERE_TOP_LEFT = Text("Tap_Here_Top_Left", "Tap here", board, new Vector3(-0.6f, 0.7f, 1.6f), false);
        game.OBJ_T_TAP_HERE_TOP_RIGHT = Text("Tap_Here_Top_Right", "Tap here", board, new Vector3(0.6f, 0.7f, 1.6f), false);
        game.OBJ_T_TAP_HERE_BOTTOM_LEFT = Text("Tap_Here_Bottom_Left", "Tap here", board, new Vector3(-0.6f, 0.5f, 0.8f), false);
        game.OBJ_T_TAP_HERE_BOTTOM_RIGHT = Text("Tap_Here_Bottom_Right", "Tap here", board, new Vector3(0.6f, 0.5f, 0.8f), false);
        game.OBJ_T_TAP_HERE_LARGE = Text("Tap_Here_Large", "Tap here to drop coins", board, new Vector3(0, 0.6f, 1.2f), false);
        game.OBJ_NO_COINS_ARROWS_PARENT = Text("No_Coins_Arrows", "<- out of coins ->", hud, Pixel(160, 230, 0.1f), false);
        // Four dots at pixels x 130, 150, 170 and 190, y 425, named Dot_1 to Dot_4; only their
        // Renderers are stored.
        game.A_COIN_DOT_RENDERERS = Enumerable.Range(0, 4).Select(i => Get<Renderer>(Text("Dot_" + (i + 1), "o", hud, Pixel(130 + 20 * i, 425, 0.1f)))).ToArray();
        game.TEXT_REGEN_TIMER = Get<TextMesh>(Text("Text_Regen_Timer", "", hud, Pixel(250, 455, 0.1f)));
        game.TRANS_HOLE_FILLERS = holeFillers.transform;
        game.S_TUTORIAL_POPUP = tutorial;

        var player = Get<Pan_Player>(pan);
        player.TEXT_TOTAL_COINS = Get<TextMesh>(Text("Text_Total_Coins", "", hud, Pixel(160, 455, 0.1f)));
        player.TEXT_COIN_INCOME_POPUP = Get<TextMesh>(Text("Text_Coin_Income_Popup", "", hud, Pixel(220, 250, 0.1f)));
        player.EMITTER_PLUS_COIN_FX = Get<ParticleEmitter>(Make("Plus_Coin_FX", hud, CAMERA, typeof(ParticleEmitter)));
        player.EMMITER_PRIZE_MESSAGE = Get<ParticleEmitter>(Make("Prize_Message_FX", hud, CAMERA, typeof(ParticleEmitter)));
        // The messages parent sits a little ahead of and above the camera.
        var messages = Make("Messages", hud, CAMERA + new Vector3(0, 0.8f, 0.1f)).transform;
        // With the default y of -50, each message text starts 50 units, or 5000 pixels, below its
        // parent, far outside the view; the prize message starts at -30.
        Transform Message(string name, string text, float y = -50) => Text(name, text, messages, messages.position + new Vector3(0, y, 0)).transform;
        // Six combo texts, Combo_1 to Combo_6, reading "Combo x1" to "Combo x6".
        player.TRANS_BONUS_MESSAGES = Enumerable.Range(1, 6).Select(n => Message("Combo_" + n, "Combo x" + n)).ToArray();
        player.TRANS_PRIZE_MESSAGE = Message("Prize_Message", "Prize!", -30);
        player.TRANS_BLUE_COIN_MESSAGE = Message("Blue_Coin_Message", "Blue Coin");
        player.TRANS_RED_COIN_MESSAGE = Message("Red_Coin_Message", "Red Coin");
        player.TRANS_SILVER_COIN_MESSAGE = Message("Silver_Coin_Message", "Silver Coin");
        player.TRANS_TEAL_COIN_MESSAGE = Message("Teal_Coin_Message", "Teal Coin");
        player.TRANS_BONUS_XP_MESSAGE = Message("Bonus_XP_Message", "Bonus XP");
        player.TRANS_COIN_GIFT_MESSAGE = Message("Coin_Gift_Message", "Coin Gift");

        var progression = Get<Progression>(managers);
        progression.current_xp_display = Get<TextMesh>(Text("Text_XP", "", hud, Pixel(70, 455, 0.1f)));
        progression.current_level_display = Get<TextMesh>(Text("Text_Level", "", hud, Pixel(15, 455, 0.1f)));
        progression.OBJ_LEVEL_BAR_BAR = Make("Level_Bar", hud, Pixel(70, 440, 0.1f), typeof(Renderer)).transform;
        progression.OBJ_LEVEL_BAR_PROGRESS = Make("Level_Bar_Progress", hud, Pixel(70, 440, 0.1f), typeof(Renderer)).transform;
        progression.OBJ_LEVEL_STAR = Make("Level_Star", hud, Pixel(15, 440, 0.1f), typeof(Renderer)).transform;
        progression.FX_LEVEL_UP = Get<ParticleEmitter>(Make("Level_Up_FX", hud, CAMERA, typeof(ParticleEmitter)));
        // The next level-up bonus is drawn at its coin's local position (-4.9, 1.24, 3.0) from here.
        var bonusCoins = Make("Level_Bonus_Coins", hud, Pixel(290, 400, 0.1f) - new Vector3(-4.912985f, 1.240258f, 3.012127f)).transform;
        // Each bonus text starts 20 units above its parent, well outside the view.
        Transform BonusCoin(string name, string text) => Text(name, text, bonusCoins, bonusCoins.position + new Vector3(0, 20, 0)).transform;
        progression.OBJ_WALL_COIN = BonusCoin("Bonus_Coin_Walls", "Next bonus: Coin Walls");
        progression.OBJ_SHOWER_COIN = BonusCoin("Bonus_Coin_Shower", "Next bonus: Coin Shower");
        progression.OBJ_GIANT_COIN = BonusCoin("Bonus_Giant_Coin", "Next bonus: Giant Coin");
        progression.OBJ_BONUS_COIN = BonusCoin("Bonus_Silver_Coins", "Next bonus: Silver Coins");
        progression.OBJ_EXTRA_LIMIT_COIN = BonusCoin("Bonus_Extra_Limit", "Next bonus: +1 Regen Limit");
        // Both level-up texts start inactive; the next line scales both to 0.1 with one shared
        // vector.
        progression.TRANS_LEVEL_UP = Text("Level_Up_Message", "Level Up!", hud, Pixel(160, 300, 0.1f), false).transform;
        progression.TRANS_PLUS_1_REGEN = Text("Plus_1_Regen_Message", "+1 Regen Limit", hud, Pixel(160, 270, 0.1f), false).transform;
        progression.TRANS_LEVEL_UP.localScale = progression.TRANS_PLUS_1_REGEN.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        progression.S_PROMPT_LEVELING = Prompt("Prompt_Leveling", "Tip: level up for bonuses", hud, Pixel(160, 200, 0.1f));
        // No field receives these two texts, so they are reached only through their names.
        Text("Text_Communicating", "", hud, Pixel(160, 300, 0.05f));
        Text("Text_Bought_Coins_Message", "", hud, Pixel(160, 270, 0.05f));

        // The menu strip: at x 0 it shows the game, 5 the welcome screen, 10 the coin shop,
        // 15 the exit dialog, 20 the options and -5 the collections.
        var strip = Make("Menus", null, Vector3.zero).transform;
        var menus = Get<Menus>(managers);
        // The menus script holds both the strip and the camera transform.
        menus.TRANS_MENUS = strip;
        menus.TRANS_CAMERA = hud;
        // The game screen has only a tag, no collider or renderer; Report names it "Game" when it
        // is in view.
        var gameScreen = Make("Game", strip, Pixel(160, 240, 0.5f));
        gameScreen.tag = "Screen";
        menus.OBJ_B_PRIZES = Button("B_Prizes", "Prizes", gameScreen.transform, 0, 40, 70);
        menus.OBJ_B_IAP_OPEN_SHOP = Button("B_Open_Shop", "Shop", gameScreen.transform, 0, 280, 70);
        // The ad space is 3.2 wide, the full width of the view.
        menus.OBJ_AD_SPACE = Button("Ad_Space", "Ad", gameScreen.transform, 0, 160, 20, 3.2f);
        // The material comes from the Renderer that Text added to the ad space.
        menus.MAT_AD_MATERIAL = menus.OBJ_AD_SPACE.renderer.material;
        menus.AD_TEXTURES = Textures("ad_", 4);

        // The welcome screen sits at strip x 5 and carries the WelcomeScreen script.
        var welcomeRoot = MenuScreen("Welcome_Screen", strip, 5, typeof(WelcomeScreen));
        var welcome = Get<WelcomeScreen>(welcomeRoot.gameObject);
        // Subtracting 5 places a welcome text on the same shifted screen as Button with stripX 5.
        Transform OnWelcome(string name, string text, float x, float y) => Text(name, text, welcomeRoot, Pixel(x, y, 0.2f) - new Vector3(5, 0, 0)).transform;
        welcome.TEXT_COINS_GAINED = Get<TextMesh>(OnWelcome("Text_Coins_Gained", "", 160, 380).gameObject);
        welcome.TEXT_OFFLINE_RATE = Get<TextMesh>(OnWelcome("Text_Offline_Rate", "", 80, 300).gameObject);
        welcome.TEXT_ONLINE_RATE = Get<TextMesh>(OnWelcome("Text_Online_Rate", "", 240, 300).gameObject);
        welcome.TEXT_COIN_INCOME_RULES_2 = Get<TextMesh>(OnWelcome("Text_Income_Rules_2", "", 160, 250).gameObject);
        // Continue and Why are a collider object plus a separate text, whose renderer is wired
        // apart from the box.
        welcome.OBJ_B_CONTINUE = Box(Make("B_Continue", welcomeRoot, Pixel(160, 100, 0.2f) - new Vector3(5, 0, 0)), 1.2f, 0.3f, 0.1f);
        welcome.RENDERER_T_CONTINUE = OnWelcome("T_Continue", "Continue", 160, 100).renderer;
        welcome.OBJ_B_SOUND = Button("B_Sound", "Sound", welcomeRoot, 5, 50, 170);
        welcome.SOUND_BUTTON_TEXTURES = Textures("sound_", 2);
        welcome.OBJ_B_WHY = Box(Make("B_Why", welcomeRoot, Pixel(270, 170, 0.2f) - new Vector3(5, 0, 0)), 0.8f, 0.3f, 0.1f);
        welcome.RENDERER_T_WHY = OnWelcome("T_Why", "Why?", 270, 170).renderer;
        welcome.S_PROMPT_WHY = Prompt("Prompt_Why", "Why: coins regenerate up to the limit", welcomeRoot, Pixel(160, 330, 0.1f) - new Vector3(5, 0, 0));

        // The coin shop at strip x 10 gets no script of its own; its buttons go to the menus
        // script.
        var shop = MenuScreen("Coin_Shop", strip, 10);
        menus.OBJ_B_IAP_GET_50_COINS = Button("B_Get_50_Coins", "50 Coins", shop, 10, 160, 380, 1.6f);
        menus.OBJ_B_IAP_GET_300_COINS = Button("B_Get_300_Coins", "300 Coins", shop, 10, 160, 320, 1.6f);
        menus.OBJ_B_IAP_GET_750_COINS = Button("B_Get_750_Coins", "750 Coins", shop, 10, 160, 260, 1.6f);
        menus.OBJ_B_IAP_GET_2000_COINS = Button("B_Get_2000_Coins", "2000 Coins", shop, 10, 160, 200, 1.6f);
        menus.OBJ_B_TAP_JOY = Button("B_Free_Coins", "Free Coins", shop, 10, 160, 140, 1.6f);
        // The shop's back button is a collider and a separate text at the same pixel.
        menus.OBJ_B_IAP_BACK = Box(Make("B_Shop_Back", shop, Pixel(60, 60, 0.2f) - new Vector3(10, 0, 0)), 0.8f, 0.3f, 0.1f);
        menus.OBJ_T_IAP_BACK = Text("T_Shop_Back", "Back", shop, Pixel(60, 60, 0.2f) - new Vector3(10, 0, 0));

        // The exit dialog at strip x 15 has its question as an unwired text.
        var exit = MenuScreen("Exit_Dialog", strip, 15);
        Text("Text_Exit", "Exit the game?", exit, Pixel(160, 300, 0.2f) - new Vector3(15, 0, 0));
        menus.OBJ_B_YES_EXIT = Button("B_Yes_Exit", "Yes", exit, 15, 100, 200);
        menus.OBJ_B_NO_DONT_EXIT = Button("B_No_Dont_Exit", "No", exit, 15, 220, 200);

        // The options screen sits at strip x 20.
        var options = MenuScreen("Options", strip, 20);
        Text("Text_Options", "Options", options, Pixel(160, 300, 0.2f) - new Vector3(20, 0, 0));
        menus.OBJ_B_OPTIONS_BACK = Button("B_Options_Back", "Back", options, 20, 160, 100);

        // Analytics and billing are kept as prefabs for the menus script.
        var flurry = Engine.MakePrefab(Make("Flurry", null, Vector3.zero, typeof(Flurry)));
        menus.FLURRY_PREFAB = flurry;
        menus.IAB_PREFAB = Engine.MakePrefab(Make("Billing", null, Vector3.zero, typeof(IABAndroidManager), typeof(InAppPurchasing)));

        BuildCollections(strip, menus, trinketSpawn.transform);
    }

    static void BuildCollections(Transform strip, Menus menus, Transform trinketSpawn)
    {
        // Collections sit at strip x -5, so At adds 5 where the other screens subtract their strip
        // x.
        var screen = MenuScreen("Collections", strip, -5);
        Vector3 At(float x, float y, float depth) => Pixel(x, y, depth) + new Vector3(5, 0, 0);
        menus.OBJ_B_BACK_TO_GAME = Button("B_Back_To_Game", "Back", screen, -5, 280, 455);
        var list = Make("Collections_List", screen, screen.position, typeof(CollectionsManager));
        // Made at the screen's position and then set to a local zero, so the list sits on the
        // screen.
        list.transform.localPosition = Vector3.zero;
        var manager = Get<CollectionsManager>(list);
        // Seven textures, tier_0 to tier_6.
        manager.TEXTURE_LOCK_AND_TIERS = Textures("tier_", 7);
        manager.TRANS_TRINKET_SPAWN = trinketSpawn;
        manager.PREFAB_FX_NEW_TRINKET_SPARKLE = Engine.MakePrefab(Make("Sparkle_FX", null, Vector3.zero, typeof(ParticleEmitter)));
        manager.EMITTER_SPARKLE = Get<ParticleEmitter>(Make("Sparkle", screen, At(160, 300, 0.2f), typeof(ParticleEmitter)));
        manager.EMITTER_PRIZES_FX = Get<ParticleEmitter>(Make("Prizes_FX", screen, At(160, 300, 0.2f), typeof(ParticleEmitter)));
        manager.RENDERER_COLLECTIONS_TOP = Make("Collections_Top", screen, At(160, 470, 0.4f), typeof(Renderer)).renderer;
        manager.RENDERER_COLLECTIONS_TOP_BACK = Make("Collections_Top_Back", screen, At(160, 470, 0.45f), typeof(Renderer)).renderer;
        manager.RENDERER_LINE_DIVIDER = Make("Line_Divider", screen, At(160, 125, 0.3f), typeof(Renderer)).renderer;
        // The selected item's panel below the list; its background takes the taps there.
        manager.OBJ_SELECTED_BACKGROUND = Box(Make("Selected_Background", screen, At(160, 60, 0.3f), typeof(Renderer)), 3.2f, 1.2f, 0.1f);
        manager.TRANS_SELECTED_SPAWN_POINT = Make("Selected_Spawn_Point", screen, At(40, 60, 0.2f)).transform;
        // The sell button starts inactive.
        manager.OBJ_B_SELL = Button("B_Sell", "Sell", screen, -5, 270, 35);
        manager.OBJ_B_SELL.active = false;
        manager.OBJ_LINE_1_COLLECTION_BONUS = Text("Text_Line_1_Collection_Bonus", "Collection Bonus:", screen, At(160, 100, 0.2f), false);
        manager.TEXT_LINE_2_BONUS_MESSAGE = Get<TextMesh>(Text("Text_Line_2_Bonus_Message", "", screen, At(160, 70, 0.2f)));
        manager.TEXT_LINE_3_TRADE_MESSAGE = Get<TextMesh>(Text("Text_Line_3_Trade_Message", "", screen, At(140, 70, 0.2f)));
        manager.OBJ_T_SELLING_WILL_LOCK = Text("Text_Selling_Will_Lock", "Selling this will lock the bonus!", screen, At(160, 12, 0.2f), false);
        // The selection box starts 100 units below the screen centre, outside the view.
        manager.TRANS_SELECTION_BOX = Make("Selection_Box", screen, At(160, 240, 0.3f) - new Vector3(0, 100, 0), typeof(Renderer)).transform;
        manager.TRANS_SELECTED_LOCK_BOX = Make("Selected_Lock_Box", screen, At(160, 240, 0.3f), typeof(Renderer)).transform;
        // The lock box starts inactive.
        manager.TRANS_SELECTED_LOCK_BOX.gameObject.active = false;
        var reward = Make("Reward_Unlocked", screen, At(160, 300, 0.15f), typeof(Renderer));
        manager.OBJ_REWARD_UNLOCKED = reward;
        manager.OBJ_UNLOCKED_TEXT_BACKGROUND = Make("Unlocked_Text_Background", reward.transform, At(160, 300, 0.15f), typeof(Renderer));
        manager.TEXT_UNLOCKED = Get<TextMesh>(Text("Text_Unlocked", "", manager.OBJ_UNLOCKED_TEXT_BACKGROUND.transform, At(160, 300, 0.1f)));
        // Deactivated after its background and text are added, so the whole reward panel starts
        // hidden.
        reward.SetActiveRecursively(false);

        // Ten collections, a row each 60 pixels apart: four items and the lock icon.
        manager.A_COLLECTION_SCRIPTS = COLLECTIONS.Select((type, i) =>
        {
            // Rows run from y 420 for i 0 down to -120 for i 9, so rows 8 and 9 start below the
            // 480-pixel view and row 7 sits on its bottom edge.
            float y = 420 - 60 * i;
            var row = Make(type, list.transform, At(160, y, 0.35f), typeof(Collection));
            var collection = Get<Collection>(row);
            collection.COLLECTION_TYPE = type;
            collection.TRINKET_VALUE = 25;
            // Grows by 0.6 a row and is capped: i 5 gives 3.0, i 6 would give 3.6 and gets 3.3.
            collection.BEST_VISIBILITY_POS_Y = Math.Min(0.6f * i, 3.3f);
            collection.A_COLLECTABLES_TEXT = Enumerable.Range(0, 4).Select(j =>
            {
                // Four item texts at x 50, 110, 170 and 230, each starting at "x0"; they are
                // tagged Trinket but have no rigidbody.
                var item = Box(Text(type + "_" + (j + 1), "x0", row.transform, At(50 + 60 * j, y, 0.35f)), 0.5f, 0.4f, 0.1f);
                item.tag = "Trinket";
                return Get<TextMesh>(item);
            }).ToArray();
            // The lock sits at x 290 at the end of the row and is tagged Lock_Icon.
            collection.OBJ_LOCK = Box(Make(type + "_Lock", row.transform, At(290, y, 0.35f), typeof(Renderer)), 0.4f, 0.4f, 0.1f);
            collection.OBJ_LOCK.tag = "Lock_Icon";
            collection.A_TRINKET_PREFABS = Enumerable.Range(0, 4).Select(j =>
            {
                // Each prize has a Rigidbody and the Trinket tag, which is what Host's "prize"
                // command looks for.
                var prize = Box(Make(type + "_Prize_" + (j + 1), null, Vector3.zero, typeof(Rigidbody), typeof(Renderer)), 0.2f, 0.2f, 0.2f);
                prize.tag = "Trinket";
                // Only Yo-Yos and Umbrellas prizes get a named child, YoYo or Umbrella.
                if (type == "Yo-Yos" || type == "Umbrellas")
                    Make(type == "Yo-Yos" ? "YoYo" : "Umbrella", prize.transform, Vector3.zero, typeof(Renderer));
                return Engine.MakePrefab(prize);
            }).ToArray();
            return collection;
        }).ToArray();
    }
}

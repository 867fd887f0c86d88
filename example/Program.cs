// The host's part: builds the scenes the way the engine loads them, runs frames and turns typed lines into
// button clicks. See the README for its commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Index of the scene last built; the builder below updates it, and the plain show command prints
// it.
int scene = 0;
// Engine.Frame calls this when a load is pending, after destroying every object not kept, so the
// assignment records which scene is rebuilt before savedScenes.build runs.
Engine.sceneBuilder = index => savedScenes.build(scene = index);
// LoadScene only marks scene 0 as pending. Run(0) still runs one frame, because Run always runs at
// least one, and that frame builds the menu and wakes and starts the scripts on its active
// objects.
SceneManager.LoadScene(0);
Engine.Run(0);
string line;
// One command per input line, until the input ends.
while ((line = Console.ReadLine()) != null)
{
    // Repeated spaces give no empty words. A command that lacks its argument makes words[1] throw,
    // which the catch below reports.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        // Blank lines and lines starting with # are skipped; continue leaves the try and goes on
        // to the next line.
        if (words.Length == 0 || words[0].StartsWith("#"))
            continue;
        // wait takes seconds with a dot as decimal point. Run turns them into 1/60 s frames, so
        // wait 0.5 runs 30 frames.
        if (words[0] == "wait")
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "scene" && (words[1] == "0" || words[1] == "2"))
        {
            // Only 0 and 2 are loaded here; the load, like the first one, happens in the single
            // frame run next.
            SceneManager.LoadScene(int.Parse(words[1]));
            Engine.Run(0);
        }
        else if (line == "show")
            Console.WriteLine($"scene {scene}, timeScale {Time.timeScale}, cash {levelManager.instance.cash}");
        else if (words[0] == "show")
            Console.WriteLine(savedScenes.show(GameObject.Find(line.Substring(5))
                ?? UnityEngine.Object.FindObjectsOfType<Transform>(true).First(t => t.gameObject.name == line.Substring(5)).gameObject));
        else
        {
            // Anything else is Type.Method followed by an optional value. For example,
            // ads.ShowRewardedVideo names the ads script and its method, which has no parameters,
            // so no value is needed.
            string[] call = words[0].Split('.');
            // Looks the type up by full name in the assembly that holds UIManager, the game's own
            // code.
            Type type = typeof(UIManager).Assembly.GetType(call[0]);
            // Takes the first script whose type is exactly that type, inactive ones included; no
            // match throws and is reported.
            MonoBehaviour script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).First(s => s.GetType() == type);
            // Looks at public methods only; a name with overloads throws AmbiguousMatchException,
            // reported like any other failure.
            MethodInfo method = type.GetMethod(call[1]);
            // Every parameter is converted from the same second word, so a one-parameter method
            // gets that value, e.g. "1" becomes 1 for an int. A method with no parameters never
            // reads words[1].
            object[] values = method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // DoNotWrapExceptions lets a failure inside the game show its own message, not that of
            // a TargetInvocationException.
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, values, null);
        }
    }
    catch (Exception e)
    {
        // Any failure prints one line, and the loop goes on to the next command.
        Console.WriteLine($"can't follow '{line}': {e.Message}");
    }
}

/// <summary>The two scenes, as saved in the editor: 0 the menu, 2 the fishing level.</summary>
public static class savedScenes
{
    /// <summary>
    /// Index 0 builds the menu; any other index builds the fishing level.
    /// </summary>
    public static void build(int index)
    {
        if (index == 0)
            menu();
        else
            level();
    }

    /// <summary>One line of an object's state.</summary>
    public static string show(GameObject o)
    {
        string state = $"{o.name}: active {o.activeSelf}, position {o.transform.position}, scale {o.transform.localScale}";
        if (o.GetComponent<Text>() != null)
            state += $", text {o.GetComponent<Text>().text}";
        if (o.GetComponent<TextMesh>() != null)
            state += $", text {o.GetComponent<TextMesh>().text}";
        // The override sprite wins when it is set; with neither sprite set, the name prints as
        // empty.
        if (o.GetComponent<Image>() != null)
            state += $", fill {o.GetComponent<Image>().fillAmount:F2}, sprite {(o.GetComponent<Image>().overrideSprite ?? o.GetComponent<Image>().sprite)?.name}";
        if (o.GetComponent<Button>() != null)
            state += $", interactable {o.GetComponent<Button>().interactable}";
        return state;
    }

    /// <summary>
    /// SetParent comes before localPosition, so x, y and z are relative to the parent; the object
    /// is switched off last, only when active is false.
    /// </summary>
    static GameObject make(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Creates a new object carrying one component of type T, and returns the component rather than
    /// the object.
    /// </summary>
    static T with<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Scripts added here first run in the frame that builds the scene, after this method returns,
    /// so every field below is set before their Awake and Start.
    /// </summary>
    static void menu()
    {
        // When the menu is loaded again, this second copy destroys itself in its Awake, and the
        // instance carried over stays.
        with<levelManager>("levelManager");
        GameObject menu = make("menu");
        // Purchaser and mainMenu share one object.
        Purchaser store = menu.AddComponent<Purchaser>();
        mainMenu main = menu.AddComponent<mainMenu>();
        main.cashText = with<Text>("cashText");
        main.cashText1 = with<Text>("cashText1");
        main.cashText1.transform.position = new Vector3(300, 500, 0);
        // Hidden until mainMenu.Start finds isShop set.
        main.shopPanel = make("shopPanel", null, false);
        store.ads = with<Button>("adsButton");
        store.congratsPannel = make("congratsPanel", null, false);
        store.cashPng = make("cashIcon", null, false);
        store.adPanel = make("adPanel");
        // Each rod button: its image, its lock (child 1) and its price tag (child 2).
        GameObject rod(string name)
        {
            // Each button starts not interactable; its three children are made in the order the
            // comment above gives.
            GameObject button = make(name, main.shopPanel);
            button.AddComponent<Button>().interactable = false;
            make(name + "Image", button);
            GameObject rodLock = make(name + "Lock", button);
            make(name + "Price", button);
            return rodLock;
        }
        // Six rod buttons under the hidden shop panel; the Purchaser keeps only their locks.
        store.tigerRodLock = rod("tigerRod");
        store.fireRodLock = rod("fireRod");
        store.goldenRodLock = rod("goldenRod");
        store.striperRodLock = rod("striperRod");
        store.lavaRodLock = rod("lavaRod");
        store.kevlarRodLock = rod("kevlarRod");
    }

    static void level()
    {
        // As in the menu, a duplicate levelManager removes itself, keeping the one carried over.
        with<levelManager>("levelManager");
        UIManager ui = with<UIManager>("UIManager");
        // victoryUI shares the UIManager's object.
        victoryUI victory = ui.gameObject.AddComponent<victoryUI>();
        victory.victoryPanel = make("victoryPanel");
        // Scale zero hides the panel until runSequence scales it to one.
        victory.victoryPanel.transform.localScale = Vector3.zero;

        // The slider hangs under a gauge object of its own.
        ui.slider = make("slider", make("gauge"));
        ui.buttonParent = make("castButton");
        ui.buttonParent.AddComponent<Image>();
        ui.btnImg1 = make("castImage1", ui.buttonParent);
        ui.btnImg2 = make("castImage2", ui.buttonParent);
        ui.flare = with<Image>("flare", null, false).gameObject;
        ui.reel = with<Image>("reel").gameObject;
        ui.pressImg = make("pressPrompt", null, false);
        ui.blinkImg = make("blinkPrompt", null, false);
        ui.progressBarParent = make("tensionBar", null, false);
        ui.progressBar = with<Image>("tension", ui.progressBarParent);
        ui.progressBar.fillAmount = 0.5f;
        // The strike, help and game-over images start 800 or 1000 units up, while their Ref
        // objects sit at the origin.
        ui.strikeImg = make("strike", null, true, 0, 800);
        ui.strikeImgPos = make("strikeRef");
        ui.helpPopUp = make("helpPopUp", null, true, 0, 1000);
        ui.helpPopUpRef = make("helpPopUpRef");
        ui.gameOverPanel = make("gameOverPanel", null, true, 0, 1000);
        // Sprites are named so that show can tell which game-over image is on.
        ui.gameOverPanel.AddComponent<Image>().sprite = new Sprite { name = "gameOverOne" };
        ui.gameOverPanelRef = make("gameOverPanelRef");
        ui.gameOverTwo = new Sprite { name = "gameOverTwo" };
        ui.watchVideoBtn1 = make("watchVideoButton1", ui.gameOverPanel);
        ui.repairRodPopUp = make("repairPopUp");
        ui.repairRodPopUp.transform.localScale = Vector3.zero;
        ui.watchVideoBtn = make("watchVideoButton", ui.repairRodPopUp);
        ui.noVideoAvailablePanel = make("noVideoPanel", null, false);
        ui.pauseBtn = make("pauseButton");
        ui.pauseScreen = make("pauseScreen");
        ui.pauseScreen.transform.localScale = Vector3.zero;
        ui.buttonScoreImg = with<Image>("score").gameObject;
        ui.buttonScoreImgRef = make("scoreRef", null, true, 0, -300);
        // Score sprites, in the order perfect, great, good.
        ui.buttonScore = new[] { new Sprite { name = "perfect" }, new Sprite { name = "great" }, new Sprite { name = "good" } };
        ui.victoryFadeScreen = with<Image>("fadeScreen");
        // White with alpha 0, so the fade screen starts transparent.
        ui.victoryFadeScreen.color = new Color(1, 1, 1, 0);
        ui.rodHealthSlider = with<Image>("rodHealthBar");
        ui.rodHealthText = with<Text>("rodHealthText");
        ui.waterSplatterImg = make("splash", null, false);

        ui.boat = make("boat");
        // boatPos sits at world (0,0,-2), under a boat at the origin.
        ui.boatPos = make("boatPos", ui.boat, true, 0, 0, -2);
        ui.camera = make("camera", null, true, 0, 6, 8);
        // The look script starts disabled, with speed 1 and no target set.
        smoothLookAt look = ui.camera.AddComponent<smoothLookAt>();
        look.enabled = false;
        look.speed = 1;
        // The depth-of-field camera starts switched off at the main camera's position.
        ui.cameraDof = make("cameraDof", null, false, 0, 6, 8);
        ui.fishingRod = make("fishingRod", null, true, 0, 2, -1);
        GameObject anchor = make("rodAnchor", ui.fishingRod);
        ui.fishRod = make("fishRod", anchor);
        // Seven rod materials: basic first, then the six rods in the shop's order.
        ui.rodMats = new[] { "basic", "tiger", "fire", "golden", "striper", "lava", "kevlar" }.Select(n => new Material { name = n }).ToArray();
        ui.fishRod.AddComponent<Renderer>();
        ui.originalRope = make("rope", null, false);
        ui.victoryRope = make("victoryRope", null, false, 0, 8, -2);
        // Children of the victory rope at (0,8,-2): the end sits at world (0,5,-2) and the hang
        // point at (0,4,-2).
        ui.lastCylinderVictoryRope = make("victoryRopeEnd", ui.victoryRope, true, 0, -3).transform;
        ui.position = make("hangPoint", ui.victoryRope, true, 0, -4).transform;
        GameObject sounds = make("sounds");
        // Four sound sources on one object, told apart only by the field each goes to.
        ui.reelSound = sounds.AddComponent<AudioSource>();
        ui.splashSound = sounds.AddComponent<AudioSource>();
        ui.castSound = sounds.AddComponent<AudioSource>();
        ui.throwSound = sounds.AddComponent<AudioSource>();
        ui.ads = with<ads>("ads");
        // The ads script calls back into the UIManager after a rewarded video.
        ui.ads.manager = ui;

        // Two fish to pick from, each about 30 units out, with its power bar and distance above it.
        ui.fishes = new GameObject[2];
        // Each fish starts inactive with its fishAI off, at (0,-2,-30), about 28 units from
        // boatPos.
        for (int i = 0; i < ui.fishes.Length; i++)
        {
            GameObject fish = ui.fishes[i] = make("fish" + i, null, false, 0, -2, -30);
            fishAI ai = fish.AddComponent<fishAI>();
            ai.enabled = false;
            ai.boat = ui.boatPos;
            fish.AddComponent<BoxCollider>();
            // No gravity, so the fish keeps its depth unless something moves it.
            fish.AddComponent<Rigidbody>().useGravity = false;
            // The power bar group floats 2 units above the fish and starts hidden.
            GameObject power = make("fishPower", fish, false, 0, 2);
            make("New Sprite", power);
            with<TextMesh>("New Text", power);
        }

        addingForce rod = ui.fishingRod.AddComponent<addingForce>();
        rod.manager = ui;
        rod.fishingRodAnchor = anchor;
        // The rope tip keeps gravity, with drag 1 slowing it.
        rod.lastCylinder = make("ropeTip", null, true, 0, 3, -4);
        rod.lastCylinder.AddComponent<Rigidbody>().drag = 1;
        rod.tempRope = make("tempRope");
        rod.originalRope = ui.originalRope;
        rod.originalRopeNewPos = make("ropeInWater");
        // Pitched 60 degrees about x.
        rod.originalRopeNewPos.transform.eulerAngles = new Vector3(60, 0, 0);
        rod.mainCamera = ui.camera;
        rod.force = 300;
        rod.levels = with<levelSpawner>("levelSpawner");
        rod.levels.level = make("level");
        // levelSpawner.setCorrection later moves the level to (0,0,6) over one second.
        rod.levels.correctionPos = new Vector3(0, 0, 6);
    }
}

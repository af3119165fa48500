// The start: builds the game's main scene from its own classes, wired through their public fields as
// Unity's inspector would, then plays the commands click, touch, release, wait and show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    /// <summary>
    /// Each "wait" plays this fixed step round(seconds × 60) times, so "wait 0.5" is 30 frames and
    /// "wait 0.05" is 3.
    /// </summary>
    const float FrameTime = 1 / 60f;

    public static void Main()
    {
        Build();
        string line;
        // Commands come one per line from standard input until it ends; Build has already played
        // one frame, so the first command finds every active object started.
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>
    /// Every object made here joins Engine.objects in the GameObject constructor; an inactive one
    /// is skipped by Frame's OnEnable, Start, collision and Update passes until it and its parents
    /// are active.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before any position is assigned, so positions set later on a child are
        // offsets from its parent's position.
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "0")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>An inactive object with a BoxCollider, that Instantiate copies.</summary>
    static GameObject Prefab(string name, string tag, bool rotates = false)
    {
        // Being inactive keeps the prefab itself out of every Frame pass: its behaviours never
        // start and its collider never triggers.
        var prefab = Make(name, null, tag, false);
        prefab.AddComponent<BoxCollider>();
        // Only the power-up prefabs rotate; their copies carry a Rotator at speed 90, which the
        // motion test expects to have turned 45 degrees in half a second.
        if (rotates)
            prefab.AddComponent<Rotator>().speed = 90;
        return prefab;
    }

    static Item ShopItem(string name, GameObject window, bool permanent)
    {
        // Each item is a child of the shop window, so it counts as inactive whenever the window
        // is, and it has its own Animator and CanvasGroup beside the Item.
        var go = Make(name, window.transform);
        go.AddComponent<Animator>();
        go.AddComponent<CanvasGroup>();
        var item = go.AddComponent<Item>();
        item.isPermanent = permanent;
        return item;
    }

    static GameObject Effect()
    {
        // The effect is built active, but Build switches it off with the rest of gameGO, so its
        // parts start only once the game shows them.
        var effect = Make("Effect");
        // The handler only prints, so a collision raised through EffectSettings shows up as a line
        // of output.
        effect.AddComponent<EffectSettings>().CollisionEnter += (sender, info) => Console.WriteLine("Effect: CollisionEnter");
        Make("Fly", effect.transform).AddComponent<FlyDemo>();
        var glow = Make("Glow", effect.transform);
        // Renderer and projector materials both start at queue 3000; the effect test reads them
        // again after a FixShaderQueue has run.
        glow.AddComponent<Renderer>().sharedMaterial = new Material { renderQueue = 3000 };
        glow.AddComponent<FixShaderQueue>();
        var shadow = Make("Shadow", effect.transform);
        shadow.AddComponent<Projector>().material = new Material { renderQueue = 3000 };
        shadow.AddComponent<FixShaderQueue>();
        Make("Sender", effect.transform).AddComponent<OnStartSendCollision>();
        return effect;
    }

    /// <summary>Builds the main scene and plays one frame, so that every active object has started.</summary>
    public static void Build()
    {
        // Tagged MainCamera so that Camera.main finds it; z -10 puts it in front of the objects at
        // z 0.
        var camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        var cam = camera.AddComponent<Camera>();
        // Music starts at half volume, the value the audio test expects back after two toggles.
        camera.AddComponent<AudioSource>().volume = 0.5f;

        var player = Make("Player", null, "Player");
        var pc = player.AddComponent<PlayerController>();
        pc.RB = player.AddComponent<Rigidbody>();
        pc.mainCollider = player.AddComponent<BoxCollider>();
        pc.tr = player.AddComponent<TrailRenderer>();
        player.AddComponent<RandomlySpawnPlayer>();
        pc.cam = cam;

        var events = Make("Events").AddComponent<Events>();
        events.cam = cam;
        // Background colours as #RRGGBB strings, the only form the stub ColorUtility parses.
        events.colors = new[] { "#1B4F72", "#7D3C98", "#117A65", "#B03A2E" };
        // These prefab tags are what the tests search for and compare, such as FinishBlack for the
        // blocks that end a game.
        events.whiteObs = Prefab("WhiteBlock", "FinishWhite");
        events.blackObs = Prefab("BlackBlock", "FinishBlack");
        events.pu_smallObs = Prefab("pu_smallObs", "pu_smallobstacles", true);
        events.pu_asteroids = Prefab("pu_asteroids", "pu_asteroids", true);
        events.pu_magnet = Prefab("pu_magnet", "pu_magnet", true);
        // The bullet prefab goes into no field; it stays in Engine.objects, where Resources.Load
        // finds objects by name.
        Prefab("Bullet", "pu_bullet").AddComponent<BulletController>();
        pc.evsGO = events.gameObject;

        pc.flasher = Make("Flasher").AddComponent<Animator>();
        pc.blockDestroyer = Make("BlockDestroyer");
        pc.blockDestroyer.AddComponent<DestroyBlocks>().player = player;
        // A 12 by 0.2 box at y -8: under Engine's overlap test at scale 1 it spans x from -6 to 6
        // and y from -8.1 to -7.9.
        pc.blockDestroyer.AddComponent<BoxCollider>().size = new Vector3(12, 0.2f, 1);
        pc.blockDestroyer.transform.position = new Vector3(0, -8);
        // The magnet area starts inactive, so its 6 by 6 box triggers nothing until something
        // activates it.
        pc.magnetArea = Make("MagnetArea", null, "magnetArea", false);
        pc.magnetArea.AddComponent<MagnetController>().player = player.transform;
        pc.magnetArea.AddComponent<BoxCollider>().size = new Vector3(6, 6, 1);
        var particles = Make("MagnetParticles");
        pc.magnetParticles = particles.AddComponent<ParticleSystem>();
        particles.AddComponent<FollowPlayer>();
        pc.manager = Make("Manager");
        var shop = pc.manager.AddComponent<ShopManager>();

        var canvas = Make("Canvas");
        var ui = canvas.transform;
        pc.canvas = canvas.AddComponent<Canvas>();
        var cc = canvas.AddComponent<CanvasController>();
        cc.cam = camera;
        cc.player = player;
        cc.coinTxt = Label("Coins", ui);
        cc.coin = cc.coinTxt.gameObject;
        cc.menuGO = new[] { Make("Title", ui), cc.coin, Make("Buttons", ui) };
        // One Text fills both fields, and below it also becomes scoreTxt[0], so all three name the
        // same label.
        cc.inGameScore = pc.ingameScore = Label("InGameScore", ui, "");
        cc.gameGO = new[] { cc.inGameScore.gameObject, Effect() };
        // Effect() and Label make active objects, so the game-only objects are switched off here,
        // before the frame that would start them.
        foreach (var go in cc.gameGO)
            go.SetActive(false);
        pc.DisableOnDeath = new[] { cc.inGameScore.gameObject };
        // One panel is both the canvas's game-over screen and the player's GameOverPanel; it
        // starts hidden, so the labels made under it are inactive too.
        cc.gameOverScreen = pc.GameOverPanel = Make("GameOver", ui, active: false);
        var gameOver = pc.GameOverPanel.transform;
        pc.scoreTxt = new[] { cc.inGameScore, Label("Score", gameOver) };
        pc.highScoreTxt = new[] { Label("HighScore", gameOver) };
        pc.currencies = new[] { cc.coinTxt, Label("GameOverCoins", gameOver) };
        cc.infoPanel = Make("Info", ui, active: false);
        cc.popUp = Make("PopUp", ui, active: false);
        cc.popUp.AddComponent<PopUp>();
        cc.audioButton = Make("AudioButton", ui);
        // The two sprites differ only by name, which Show prints and the audio test compares.
        cc.audioOn = new Sprite { name = "AudioOn" };
        cc.audioOff = new Sprite { name = "AudioOff" };
        cc.audioButton.AddComponent<Image>().sprite = cc.audioOn;

        shop.shopWindow = Make("ShopWindow", ui);
        shop.shopWindow.AddComponent<Animator>();
        shop.shopWindow.AddComponent<CanvasGroup>();
        // Item 0 is the non-permanent DoubleScore and item 1 the permanent Skin, which also
        // becomes the canvas's skin object.
        shop.items = new[] { ShopItem("DoubleScore", shop.shopWindow, false), ShopItem("Skin", shop.shopWindow, true) };
        shop.selectText = Label("SelectText", shop.shopWindow.transform, "BUY");
        cc.skin = shop.items[1].gameObject;
        Make("ShopSlider", ui).AddComponent<SliderLimiter>().transform.localPosition = new Vector3(-900, 0);

        cc.tutorialGO = Make("Tutorial");
        // y runs -60, -50, -40, -30, -20, giving five FinishWhite blocks; Tutorial has no parent
        // and stays at the origin, so these local positions are world positions.
        for (int y = -60; y <= -20; y += 10)
        {
            var block = Make("TutorialBlock", cc.tutorialGO.transform, "FinishWhite");
            block.AddComponent<BoxCollider>();
            block.transform.localPosition = new Vector3(0, y);
        }
        // The 12-wide Finish box sits at y -15, above the tutorial blocks; the finish test moves
        // it next to the player.
        var finish = Make("Finish", cc.tutorialGO.transform, "Finish");
        finish.AddComponent<BoxCollider>().size = new Vector3(12, 1, 1);
        finish.transform.localPosition = new Vector3(0, -15);

        // One frame gives every active behaviour its OnEnable and Start before the first command;
        // inactive ones, such as the prefabs and hidden panels, wait until shown.
        Engine.Frame(FrameTime);
    }

    public static void Command(string line)
    {
        // Blank lines and lines starting with # do nothing, so a command script may carry
        // comments.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        switch (words[0])
        {
            case "click":
                // The optional third word is the one argument handed to the button, as in "click
                // CanvasController.ShowAd video".
                Click(words[1], words.ElementAtOrDefault(2));
                break;
            case "touch":
                // Coordinates are pixels on the stub's 1080 by 1920 screen; the finger stays down
                // across any waits until "release".
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                Input.fingerDown = true;
                break;
            case "release":
                Input.fingerDown = false;
                break;
            case "wait":
                // The frame count is rounded, so "wait 0.02" is 1.2 frames rounded to 1 and "wait
                // 4.9" is 294.
                for (int i = 0; i < Math.Round(Number(words[1]) * 60); i++)
                    Engine.Frame(FrameTime);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>A UI button: the public method on the scene's component of that type; omitted arguments take their defaults.</summary>
    static void Click(string button, string argument)
    {
        // Only the first and last dot-separated parts are used, as the type name and the method
        // name.
        string[] names = button.Split('.');
        // Types are found by plain name in the assembly that holds Global; an unknown type gives
        // null and the message below.
        var type = typeof(Global).Assembly.GetType(names[0]);
        var method = type?.GetMethod(names.Last());
        if (method == null)
        {
            Console.WriteLine("no such button: " + button);
            return;
        }
        // Each parameter gets the same argument string when one is given, else its declared
        // default; a method with no parameters gets an empty array.
        object[] args = method.GetParameters().Select(p => argument ?? p.DefaultValue).ToArray();
        // The target is the first active component of that type in creation order;
        // DoNotWrapExceptions lets an exception from the button surface as itself rather than
        // inside a TargetInvocationException.
        method.Invoke(Object.FindObjectOfType(type), BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    static void Show()
    {
        // One line per active object in creation order, extended by whichever of these components
        // it has.
        foreach (var go in Engine.objects.Where(g => g.activeInHierarchy))
        {
            var line = new StringBuilder($"{go.name} [{go.tag}] {go.transform.position}");
            var text = go.GetComponent<Text>();
            var image = go.GetComponent<Image>();
            var animator = go.GetComponent<Animator>();
            var audio = go.GetComponent<AudioSource>();
            var camera = go.GetComponent<Camera>();
            var material = go.GetComponent<Renderer>()?.sharedMaterial ?? go.GetComponent<Projector>()?.material;
            var group = go.GetComponent<CanvasGroup>();
            // These checks use Object's bool conversion, so a destroyed component is skipped like
            // a missing one.
            if (text)
                line.Append($" text \"{text.text}\"");
            if (image)
                line.Append($" sprite {image.sprite.name}");
            if (animator)
                line.Append($" animator {animator.state}");
            if (audio)
                line.Append(FormattableString.Invariant($" volume {audio.volume}"));
            if (camera)
                line.Append($" background {camera.backgroundColor}");
            if (material)
                line.Append($" renderQueue {material.renderQueue}");
            if (group)
                line.Append($" interactable {group.interactable}");
            Console.WriteLine(line);
        }
    }
}

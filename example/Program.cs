// The host's part, what Unity's scenes and the player's devices do for the game's scripts: it
// builds the scenes "Menu", "Main" and "Credits" from the project's components as scene files
// would (art is blank), starts at Menu, and reads lines of typed input, "SECONDS [NAME=VALUE ...]":
// it runs that many seconds of frames with that input and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Drives the run: Main registers the scene builders through Start, then hands each input line to
/// Play and prints the one-line summary from Status after that line's frames.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // Application.Quit raises quitting. The flag is checked before the next line is read, so
        // no further input is consumed once a script quits.
        Application.quitting += () => quit = true;
        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with '#' run no frames and print no status.
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Play(line);
            // Status also clears Engine.Played, so the sounds it lists are the clips started
            // during this line's frames.
            Console.WriteLine(Status());
        }
    }

    public static void Start()
    {
        // Engine.Load looks builders up by name, both here and for loads that scripts request
        // later, so all three must be registered before the first Load.
        Engine.Scenes["Menu"] = Menu;
        Engine.Scenes["Main"] = MainScene;
        Engine.Scenes["Credits"] = Credits;
        // Load runs the builder and then wakes the active objects, calling Awake. Start waits for
        // the first Engine.Frame.
        Engine.Load("Menu");
    }

    // Axes are held for the line, the mouse stays where it was put; presses and calls (a UI
    // button's click or an animation event, after the scripts' updates) happen on the line's first frame.
    public static void Play(string line)
    {
        // RemoveEmptyEntries lets words be separated by several spaces. words[0] is the seconds,
        // and each later word must contain '='.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var axisNames = new Dictionary<string, string> { ["MouseX"] = "Mouse X", ["MouseY"] = "Mouse Y" };
        // Read before held is cleared, so Mouse0 held on the previous line counts. For example, "1
        // hold=Mouse0" twice presses Mouse0 on the first line only.
        bool wasHeld = Input.GetMouseButton(0);
        // Axes and held buttons last only for this line. mousePosition is not reset, and pressed
        // was already emptied after the last frame.
        Input.axes.Clear(); Input.held.Clear();
        var calls = new List<string>();
        foreach (var pair in words.Skip(1).Select(w => w.Split('=', 2)))
        {
            // Splitting at the first '=' only keeps any later '=' in the value, as in
            // "call=A.B:x=y".
            string name = pair[0], value = pair[1];
            // Screen pixels. Camera.ScreenPointToRay divides them by pixelWidth and pixelHeight.
            if (name == "mouse") { var xy = value.Split(','); Input.mousePosition = new Vector3(Num(xy[0]), Num(xy[1]), 0); }
            else if (name == "hold") { Input.held.Add(value); if (!wasHeld) Input.pressed.Add(value); }
            else if (name == "press") Input.pressed.Add(value);
            else if (name == "call") calls.Add(value);
            else Input.axes[axisNames.GetValueOrDefault(name, name)] = Num(value);
        }
        // Seconds become 0.02 s frames, rounded and at least one. "1.5" gives 75 frames, and "0"
        // still runs one. With Time.timeScale at 0, frames still run but deltaTime is 0.
        int frames = Math.Max(1, (int)Math.Round(Num(words[0]) / Engine.FrameTime));
        for (int frame = 0; frame < frames; frame++)
        {
            Engine.Frame();
            // Cleared after each frame, so GetButtonDown, GetKeyDown and GetMouseButtonDown see
            // presses in frame 0 only.
            Input.pressed.Clear();
            // Calls run after frame 0 has finished, including its invokes, destroys and any scene
            // load.
            if (frame == 0) calls.ForEach(Call);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // "Object.Method" or "Object.Method:arg"; the newest object of that name takes it.
    static void Call(string call)
    {
        // The argument follows the first ':'. LastIndexOf lets object names hold dots:
        // "A.B.Method" targets "A.B". The call must contain a dot.
        var parts = call.Split(':', 2);
        int dot = parts[0].LastIndexOf('.');
        var target = Find(parts[0].Substring(0, dot));
        string method = parts[0].Substring(dot + 1);
        if (target == null) Console.Error.WriteLine("no object " + parts[0].Substring(0, dot));
        else if (method == "SetActive") target.SetActive(bool.Parse(parts[1]));
        else target.SendMessage(method, parts.Length > 1 ? parts[1] : null);
    }

    /// <summary>
    /// Takes the last match in Engine.Objects, which skips destroyed objects but keeps inactive
    /// ones.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.LastOrDefault(o => o.name == name);
    /// <summary>
    /// activeInHierarchy means an object under an inactive parent does not count as showing.
    /// </summary>
    static bool Showing(string name) => Engine.Objects.Any(o => o.name == name && o.activeInHierarchy);

    static string Status()
    {
        // Each later part is added only when its objects exist, so the line's fields vary by
        // scene.
        var s = new List<string> { $"t={Time.time:F2}", "scene=" + Engine.Scene };
        var level = LevelScript.main;
        // LevelScript.main is static, so the scene is checked as well.
        if (Engine.Scene == "Main" && level != null) s.Add($"level={level.state} wave={level.WaveNo}");
        // The first active TutText is the current step. TuteProgress is its sibling under
        // Tutorial.
        var tut = Engine.Objects.FirstOrDefault(o => o.name.StartsWith("TutText") && o.activeInHierarchy);
        if (tut != null) s.Add($"tutorial=\"{tut.GetComponent<Text>().text}\" {Find("TuteProgress").GetComponent<Slider>().value:F2}");
        var bar = Find("HealthBar");
        // Child 0 is Fill, the first object made under HealthBar, so this shows the fill colour.
        if (bar != null) s.Add($"health={bar.GetComponent<Slider>().value:F2} {bar.transform.GetChild(0).GetComponent<Image>().color}");
        var clouds = GameObject.FindGameObjectsWithTag("Cloud");
        // The cloud prefab was taken out of Engine.objects by Engine.Prefab, so only spawned
        // clouds are listed.
        if (Engine.Scene == "Main") s.Add($"clouds=[{string.Join(",", clouds.Select(c => c.GetComponent<CloudScript>().startsize))}] CloudCount={CloudScript.CloudCount}");
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var torch = player.GetComponent<PlayerScript>().Torch;
            s.Add($"player={player.transform.position} facing={player.transform.rotation.eulerAngles.y:F0}");
            // The torch counts as on only if its Light is enabled and its object is active. beam
            // is LightBeam's z scale.
            s.Add($"torch={(torch.enabled && torch.gameObject.activeInHierarchy ? "on" : "off")} beam={Find("LightBeam").transform.localScale.z:F2}" + (Showing("Pulses") ? " pulses" : ""));
            s.Add($"lightning={Find("LightningLight").GetComponent<Light>().intensity:F1} poster={Find("Poster").transform.rotation.eulerAngles.y:F0}");
        }
        var menuLight = Find("MenuLight");
        if (menuLight != null)
        {
            var light = menuLight.GetComponent<Light>();
            // Present only in Menu, where MenuLight is built.
            s.Add($"menulight={(light.enabled ? "on" : "off")} spotlight={Find("Spotlight").transform.rotation.eulerAngles}");
        }
        // Panels print in this fixed order, not in creation order.
        var panels = new[] { "Fade", "CreditsPanel", "PausePanel", "GameOverPanel", "InteractPrompt" }.Where(Showing);
        s.Add($"panels=[{string.Join(",", panels)}] timescale={Time.timeScale} paused={AudioListener.pause}");
        var selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
        if (selected != null) s.Add("selected=" + selected.name);
        // Unset keys read as 0.
        s.Add($"prefs=TutDone:{PlayerPrefs.GetInt("TutDone")},Retry:{PlayerPrefs.GetInt("Retry")}");
        // Distinct shows a clip once however often it started.
        if (Engine.Played.Count > 0) s.Add($"sounds=[{string.Join(",", Engine.Played.Distinct())}]");
        Engine.Played.Clear();
        var fps = Find("FPS");
        // Newlines are replaced so the status stays on one line.
        if (fps != null) s.Add($"fps=\"{fps.GetComponent<Text>().text.Replace("\n", " ")}\"");
        return string.Join(" ", s);
    }

    // Scene building: each object with its components and their inspector fields.
    static GameObject Make(string name, GameObject parent = null, Vector3 position = default, string tag = "Untagged", bool active = true)
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so positions are relative to the parent.
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = position;
        // An inactive object is skipped by Load's wake and by every update until something
        // activates it.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The set callback runs during the builder, before Load calls Awake, so inspector fields are
    /// filled in before any script wakes.
    /// </summary>
    static T Add<T>(this GameObject go, Action<T> set = null) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// The AudioSource stub counts a clip as playing for its length, 0.5 s unless given.
    /// </summary>
    static AudioClip Clip(string name, float length = 0.5f) => new AudioClip { name = name, length = length };
    static AudioSource Sound(GameObject parent, string clip, float length = 0.5f) =>
        Make(clip, parent).Add<AudioSource>(a => a.clip = Clip(clip, length));
    /// <summary>
    /// Making the Shader registers it, so Shader.Find can return it by name. The material takes the
    /// shader's name.
    /// </summary>
    static Material Mat(string name) => new Material(new Shader(name));
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static void Menu()
    {
        // The MainCamera tag is what Camera.main filters on.
        Make("MenuCamera", tag: "MainCamera").Add<Camera>();
        Make("Spotlight", position: V(0, 5, 0)).Add<MenuSpotlightScript>();
        var canvas = Make("MenuCanvas");
        var playButton = Make("PlayButton", canvas);
        var creditsButton = Make("CreditsButton", canvas);
        var light = Make("MenuLight");
        light.Add<Light>(); light.Add<AudioSource>();
        var flicker = light.Add<FlickerLight>(f => { f.timer = 1; f.ClickOn = Clip("click on", 0.1f); f.ClickOff = Clip("click off", 0.1f); });
        var fade = Make("Fade", canvas, active: false);
        // Fade stays inactive, with its scripts asleep, until something activates it.
        fade.Add<Image>(); fade.Add<FadeScript>(f => { f.FadeOut = true; f.TimeToFade = 1.5f; });
        canvas.Add<MenuScript>(m =>
        {
            // A null parent makes the intro music a root object.
            m.IntroMusic = Sound(null, "intro music", 3); m.FadeScreen = fade; m.PlayButton = playButton; m.MenuLight = flicker;
            m.PositiveSound = Sound(canvas, "positive"); m.NegativeSound = Sound(canvas, "negative");
        });
        Make("CreditsPanel", canvas, active: false).Add<CreditsController>(c => c.creditsbutton = creditsButton);
        var events = Make("EventSystem");
        events.Add<EventSystem>(); events.Add<ControllerCheck>(c => c.DefSelected = playButton);
        Make("ResetTutorial").Add<ResetTutorial>();
    }

    static void MainScene()
    {
        // At y = 20, rotated 90° about x to look down, with orthographicSize 10 on 1600×900
        // pixels, the view is 20 units deep in z and 2·10·1600/900 ≈ 35.6 wide in x.
        var camera = Make("MainCamera", position: V(0, 20, 0), tag: "MainCamera");
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.Add<Camera>(c => c.orthographicSize = 10); camera.Add<PostProcessingBehaviour>();
        // The room's walls: large spheres just outside the view.
        foreach (var at in new[] { V(0, 0, 110), V(0, 0, -110), V(118, 0, 0), V(-118, 0, 0) })
        {
            var wall = Make("Wall", position: at);
            // The first name asked for gets the next free layer, here 1 if nothing asked before,
            // so LayerMask.GetMask("Walls") matches.
            wall.layer = LayerMask.NameToLayer("Walls");
            // A sphere of radius 100 centred at z = 110 starts at z = 10, the view's edge. At x =
            // 118 it starts at 18, just past the half width of 17.8.
            wall.Add<Collider>(c => c.radius = 100);
        }

        var ui = Make("Canvas");
        var pausePanel = Make("PausePanel", ui, active: false);
        var gameOverCanvas = Make("GameOverCanvas");
        gameOverCanvas.Add<DontDestroyOnLoad>();
        var gameOverPanel = Make("GameOverPanel", gameOverCanvas, active: false);
        gameOverPanel.Add<MenuScript>(m => { m.PositiveSound = Sound(gameOverCanvas, "positive"); m.NegativeSound = Sound(gameOverCanvas, "negative"); });

        var player = Make("Player", tag: "Player");
        player.Add<CharacterController>(c => c.radius = 1);
        var gun = Make("Gun", player, V(0, 1, 0.5f));
        // The torch's light starts disabled.
        var torch = Make("Torch", gun).Add<Light>(l => l.enabled = false);
        var flashlight = Make("Flashlight", gun);
        flashlight.Add<Renderer>(r => r.materials = new[] { Mat("Body"), Mat("Lens"), Mat("Glow") });
        var model = Make("Model", player);
        model.Add<Animator>(); model.Add<Animation>();
        // Inactive and scaled by 2, so its collider's radius of 2.5 acts as 5 when Gun and Player
        // are unscaled.
        var beam = Make("LightBeam", gun, V(0, 0, 5), "Projectile", false);
        beam.transform.localScale = V(2, 2, 2);
        beam.Add<Collider>(c => c.radius = 2.5f); beam.Add<BeamScript>();
        var pulses = Make("Pulses", beam, active: false);
        var tint = Mat("Pulse");
        tint.SetColor("_Tint", new Color(1, 1, 0.8f, 0.6f));
        pulses.Add<Renderer>(r => r.materials = new[] { tint }); pulses.Add<PulsesScript>();
        var steps = Make("Footsteps", player);
        var stepSource = steps.Add<AudioSource>();
        steps.Add<FootstepScript>(f =>
        {
            f.FootstepAudioSource = stepSource;
            f.FootstepClip1 = Clip("step 1"); f.FootstepClip2 = Clip("step 2"); f.FootstepClip3 = Clip("step 3"); f.FootstepClip4 = Clip("step 4"); f.FootstepClip5 = Clip("step 5");
        });
        var ouch = Make("Ouch", player);
        ouch.Add<AudioSource>();
        var ouchScript = ouch.Add<OuchScript>(o => { o.OuchClip = Clip("ouch"); o.DeathClip = Clip("death", 1); });

        var bar = Make("HealthBar", ui);
        var slider = bar.Add<Slider>(); bar.Add<Image>();
        // Fill must stay HealthBar's first child for Status's GetChild(0).
        Make("Fill", bar).Add<Image>();
        var playerScript = player.Add<PlayerScript>(p =>
        {
            p.MoveSpeed = 5; p.RegenSpeed = 10; p.StartHealth = 20; p.RegenDelay = 3;
            p.Torch = torch; p.Gun = gun.transform; p.Flashlight = flashlight; p.PlayerModelObject = model; p.Pulses = pulses;
            p.LightBeam = beam; p.PausePanel = pausePanel; p.GameOverPanel = gameOverPanel; p.HealthBar = slider;
            p.TorchAudio = Sound(player, "torch click", 0.1f); p.FootstepAudioSource = stepSource; p.OuchSource = ouchScript;
        });
        bar.Add<HealthBarColour>(h =>
        {
            h.player = playerScript; h.RegenColour = new Color(0, 0.5f, 1);
            // Keys at 0 and 1 set the colour red at time 0 and green at time 1, as the key times
            // run.
            h.HealthColours = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(1, 0, 0), 0), new GradientColorKey(new Color(0, 1, 0), 1) } };
        });
        var fps = Make("FPS", ui);
        fps.Add<Text>(); fps.Add<FPSText>();
        var pause = Make("PauseMenu", ui);
        // Ignoring the listener pause lets this source's Tick keep running while
        // AudioListener.pause is set.
        pause.Add<AudioSource>(a => a.ignoreListenerPause = true);
        pause.Add<PauseMenuScript>(p => { p.PauseSound = Clip("pause"); p.UnpauseSound = Clip("unpause"); p.PausePanel = pausePanel; });

        var door = Make("DoorTrigger", position: V(12, 0, 8));
        door.Add<Collider>(c => c.radius = 1.5f);
        // A disabled script gets no Start or Update from Engine.Run until it is enabled.
        var doorTute = door.Add<DoorTute>(d => d.enabled = false);
        var tutorial = Make("Tutorial", ui);
        tutorial.Add<AudioSource>(a => a.clip = Clip("stage done"));
        var texts = new[] { "Move with WASD or the left stick", "Look around with the mouse or the right stick",
            "Hold the mouse button to light the torch", "Let go of the torch for a second", "Walk out through the door" }
            .Select((text, i) => { var t = Make("TutText" + (i + 1), tutorial, active: false); t.Add<Text>(x => x.text = text); return t; }).ToArray();
        var progress = Make("TuteProgress", tutorial).Add<Slider>();
        tutorial.Add<TutorialScript>(t => { t.TuteSpeed = 10; t.TutTexts = texts; t.TuteProg = progress; t.Torch = torch; t.DoorTrigger = doorTute; t.AllTutesDoneClip = Clip("all done"); });

        var explosion = Make("CloudExplosion");
        explosion.Add<ParticleSystem>(p => p.main.startLifetime.constant = 1);
        // Once a prefab, the explosion has no lifecycle and cannot be found by tag. CloudScript
        // holds it only for copying.
        Engine.Prefab(explosion);
        var cloud = Make("Cloud", tag: "Cloud");
        // The Rigidbody makes the cloud a moving collider, which trigger pairs need.
        cloud.Add<Rigidbody>(); cloud.Add<Collider>(c => c.radius = 2); cloud.Add<ParticleSystemRenderer>();
        cloud.Add<CloudScript>(c => { c.origMat = Mat("Cloud"); c.glowMat = Mat("Cloud Glow"); c.CloudXplFx = explosion; });
        Engine.Prefab(cloud);
        var spawner = Make("Spawner").Add<CloudSpawnerScript>(c =>
        {
            c.Player = player; c.Cloud = cloud;
            c.WaveSettings = new[] {
                new SpawnSettings { CloudSpeed = 3, SpawnRateInSeconds = 2, MaxCloudSize = 3, CloudType = CloudTarget.PlayerLastPostiion },
                new SpawnSettings { CloudSpeed = 3, SpawnRateInSeconds = 2, MaxCloudSize = 4, CloudType = CloudTarget.Center },
                new SpawnSettings { CloudSpeed = 3, SpawnRateInSeconds = 2, MaxCloudSize = 3, CloudType = CloudTarget.Homing },
                new SpawnSettings { CloudSpeed = 4, SpawnRateInSeconds = 2, MaxCloudSize = 4, CloudType = CloudTarget.PlayerLastPostiion },
                new SpawnSettings { CloudSpeed = 4, SpawnRateInSeconds = 2, MaxCloudSize = 3, CloudType = CloudTarget.Homing } };
        });
        var bed = Make("Bed", position: V(-14, 0, -7));
        bed.Add<Collider>(c => c.radius = 1.5f);
        var bedEnd = bed.Add<BedEndScript>();
        var level = Make("Level");
        // Both clips last 60 s, but looping makes them play until stopped.
        AudioSource music = Sound(level, "music", 60), doorAudio = Sound(level, "door creak", 60);
        music.gameObject.Add<IgnorePauseAudio>();
        // Set in the builder, so Load's wake starts both sources through playOnAwake.
        foreach (var source in new[] { music, doorAudio }) { source.loop = true; source.playOnAwake = true; }
        level.Add<LevelScript>(l =>
        {
            l.Spawner = spawner; l.Tutorial = tutorial; l.Bed = bedEnd; l.Music = music; l.DoorAudio = doorAudio;
            l.TimeBeforeFirstLevel = 2; l.TimeBetweenLevels = 3; l.LevelLength = 6;
        });
        var toybox = Make("Toybox", position: V(8, 0, -6));
        toybox.Add<Collider>(c => c.radius = 1.5f);
        var prompt = Make("InteractPrompt", ui, active: false);
        prompt.Add<Text>(t => t.text = "Press E to look");
        toybox.Add<InteractScript>(i => { i.InteractionText = prompt; i.SoundToPlay = Clip("toy jingle"); });

        var lightningLight = Make("LightningLight");
        var lightning = lightningLight.Add<Light>();
        lightningLight.Add<LightFlickerRenvevik>(l => l.OurLight = lightning);
        Make("Poster", position: V(-5, 2, 9.5f)).Add<PosterScript>(p => p.LightningLight = lightning);
        var sun = Make("Sun");
        sun.transform.rotation = Quaternion.Euler(30, 0, 0);
        Make("LightShaft").Add<LightShaftScript>(l => l.Sun = sun.transform);
        var lamp = Make("Lamp", position: V(10, 3, 5));
        lamp.Add<Light>(); lamp.Add<AudioSource>(); lamp.Add<FlickerLight>(f => { f.RealisticFlicker = true; f.timer = 0.5f; });
        var projectile = Make("Projectile", position: V(-10, 1, 5));
        // Step moves it by velocity × deltaTime: 4 × 0.02 = 0.08 units a frame at timeScale 1.
        projectile.Add<Rigidbody>(r => r.velocity = V(-4, 0, 0)); projectile.Add<Collider>(c => c.radius = 0.2f);
        var trail = Make("Trail", projectile);
        trail.Add<ParticleSystem>(p => p.main.startLifetime.constant = 1);
        // The trail's particle system is a child of the projectile.
        projectile.Add<ProjectileScript>(p => p.Trail = trail.GetComponent<ParticleSystem>());
    }

    // The roll's animation sends CreditsEnded when it has run its length.
    static void Credits() => Make("CreditsRoll").Add<EndingScript>().Invoke("CreditsEnded", 10);
}

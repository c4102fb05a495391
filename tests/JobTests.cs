/*
 * Checks the game from the outside. Each test resets the shared globals with Fresh, then drives
 * time either with timed input lines through Program.Play or with single Engine.Frame steps. It
 * then inspects objects found by name in Engine.Objects, clips recorded in Engine.Played,
 * PlayerPrefs and Time.timeScale. Because every helper reads that global state, Fresh must come
 * first in a test, and OneCloud needs the Main scene already loaded. Where a test moves a cloud,
 * sets its velocity or size, or teleports the player, it does so between Play calls, so the next
 * frames act on the change.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

// One test for each job of the game, played through the example's scenes and input, then the rules
// those jobs rest on. Unity's state is global, so the tests run one after another, each from a
// freshly loaded scene.
public class JobTests
{
    /// <summary>
    /// Resets the globals a previous test may have left changed, such as a pause or game over that
    /// set timeScale to 0 or paused audio, before Program.Start runs. TutDone decides whether Main
    /// opens with the tutorial: Job08 passes 0 and plays it, while Job09 passes 1 and finds no
    /// Tutorial object. Played is cleared after the load, so clips from start-up never satisfy
    /// Heard.
    /// </summary>
    static void Fresh(string scene = "Menu", int tutDone = 0)
    {
        Time.timeScale = 1; AudioListener.pause = false;
        PlayerPrefs.SetInt("TutDone", tutDone); PlayerPrefs.SetInt("Retry", 0);
        Program.Start();
        // Only other scenes are loaded here. Tests that assert Engine.Scene is Menu straight after
        // Fresh() rely on Program.Start itself leaving Menu loaded.
        if (scene != "Menu") Engine.Load(scene);
        Engine.Played.Clear();
    }

    static void Play(params string[] lines) { foreach (var line in lines) Program.Play(line); }
    /// <summary>
    /// LastOrDefault means the newest object wins when names repeat, and a missing name gives null.
    /// Tests use that null to check that objects such as Tutorial and Projectile are gone.
    /// </summary>
    static GameObject Find(string name) => Engine.Objects.LastOrDefault(o => o.name == name);
    /// <summary>
    /// Unlike Find, a missing object throws a NullReferenceException here, because GetComponent is
    /// called on null.
    /// </summary>
    static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    static GameObject[] Clouds => GameObject.FindGameObjectsWithTag("Cloud");
    static bool Heard(string clip) => Engine.Played.Contains(clip);
    /// <summary>
    /// Single over active objects whose name starts with the prefix: exactly one must be showing.
    /// Two active tutorial texts, or none, fail the test instead of one being picked.
    /// </summary>
    static string Shown(string texts) => Engine.Objects.Single(o => o.name.StartsWith(texts) && o.activeInHierarchy).GetComponent<Text>().text;

    // Starts a level and keeps its first cloud alone, to be placed by the test before it wakes up.
    static CloudScript OneCloud(int wave = 0)
    {
        // One frame after SetWave lets the spawner make its first cloud, and StopSpawning(false)
        // then keeps others from following. Single fails if that frame produced no cloud or
        // several.
        LevelScript.main.SetWave(wave);
        Engine.Frame();
        Get<CloudSpawnerScript>("Spawner").StopSpawning(false);
        return Clouds.Single().GetComponent<CloudScript>();
    }

    [Fact]
    public void Job01_PlayFadesIntoMain()
    {
        Fresh();
        // Retry is set to 1 only after Fresh, so the later assert of 0 proves that ClickPlay
        // itself clears it.
        PlayerPrefs.SetInt("Retry", 1);
        Play("0.5 call=MenuCanvas.ClickPlay");
        var light = Get<Light>("MenuLight");
        Assert.True(light.enabled && light.intensity == 2 && !Get<FlickerLight>("MenuLight").enabled);
        Assert.True(Heard("intro music") && Find("Fade").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Retry"));
        Assert.Equal("Menu", Engine.Scene);
        // At 0.5 s the scene is still Menu, and 1.1 s later it is Main, so the fade delays the
        // load.
        Play("1.1");
        Assert.Equal("Main", Engine.Scene);
    }

    [Fact]
    public void Job02_CreditsAndBackToMenu()
    {
        Fresh();
        Play("0.9 call=MenuCanvas.GoToCredits");
        // With TimeToFade at 1.0 the scene is still Menu at 0.9 s and becomes Credits after 0.2 s
        // more (1.1 s in all).
        Assert.Equal(1.0f, Get<FadeScript>("Fade").TimeToFade);
        Assert.Equal("Menu", Engine.Scene);
        Play("0.2");
        Assert.Equal("Credits", Engine.Scene);
        Play("0.1 call=CreditsRoll.CreditsEnded");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void Job03_CancelClosesCreditsPanel()
    {
        Fresh();
        Play("0.1 call=CreditsPanel.SetActive:true", "0.1 press=Cancel");
        Assert.False(Find("CreditsPanel").activeSelf);
        Assert.Equal("CreditsButton", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void Job04_QuitAndChangeScene()
    {
        Fresh();
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Play("0.1 call=MenuCanvas.QuitButton");
        // Unsubscribing at once keeps this handler from outliving the test on the static quitting
        // event.
        Application.quitting -= onQuit;
        Assert.True(quit);
        // timeScale is forced to 0 so the final assert shows that ChangeSceneButton restores it to
        // 1.
        Time.timeScale = 0;
        Play("0.1 call=MenuCanvas.ChangeSceneButton:Credits");
        Assert.Equal("Credits", Engine.Scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job05_MenuLightsFlickerAndFollowTheMouse()
    {
        Fresh();
        // 150 steps of 0.02 s give 3 s of play, enough for the flicker to show both the on and the
        // off state.
        var seen = Enumerable.Range(0, 150).Select(_ => { Play("0.02 mouse=1600,900"); return Get<Light>("MenuLight").enabled; }).ToList();
        Assert.True(seen.Contains(true) && seen.Contains(false) && Heard("click on") && Heard("click off"));
        var spot = Find("Spotlight").transform;
        // The z of 25 is the depth from the camera that ScreenToWorldPoint uses; the spotlight
        // must point within 1 degree of the resulting point.
        var target = Camera.main.ScreenToWorldPoint(new Vector3(1600, 900, 25));
        Assert.True(Vector3.Angle(spot.forward, target - spot.position) < 1);

        Engine.Load("Main");
        var lamp = Get<Light>("Lamp");
        // Counts distinct lamp intensities over 50 frames. A count of 3 to 20 means the lamp
        // varies, but does not change every frame.
        var intensities = Enumerable.Range(0, 50).Select(_ => { Engine.Frame(); return lamp.intensity; }).Distinct().Count();
        Assert.InRange(intensities, 3, 20);
    }

    [Fact]
    public void Job06_StickSelectsDefaultAndMouseClears()
    {
        Fresh();
        // Moving the mouse leaves nothing selected, stick input selects PlayButton, and moving the
        // mouse again clears the selection.
        Play("0.1 mouse=5,5");
        Assert.True(EventSystem.current.currentSelectedGameObject == null);
        Play("0.1 Vertical=1");
        Assert.Equal("PlayButton", EventSystem.current.currentSelectedGameObject.name);
        Play("0.1 mouse=9,9");
        Assert.True(EventSystem.current.currentSelectedGameObject == null);
    }

    [Fact]
    public void Job07_MenuResetsTutorial()
    {
        Fresh(tutDone: 1);
        Play("0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("TutDone"));
    }

    [Fact]
    public void Job08_TutorialLeadsToFirstLevel()
    {
        Fresh("Main");
        var progress = Get<Slider>("TuteProgress");
        Play("0.5 Vertical=1");
        Assert.Equal("Move with WASD or the left stick", Shown("TutText"));
        // Half a second into the first stage, the progress bar must sit near halfway, between 0.4
        // and 0.6.
        Assert.InRange(progress.value, 0.4f, 0.6f);
        Play("0.6 Vertical=-1");
        Assert.Equal("Look around with the mouse or the right stick", Shown("TutText"));
        Play("1.1 MouseX=1");
        Assert.Equal("Hold the mouse button to light the torch", Shown("TutText"));
        Play("1.1 hold=Mouse0");
        Assert.Equal("Let go of the torch for a second", Shown("TutText"));
        // After 1.5 s with the button up the release stage is still shown; 0.6 s more completes
        // both that stage and the whole tutorial.
        Play("1.5");
        Assert.Equal("Let go of the torch for a second", Shown("TutText"));
        Play("0.6");
        Assert.True(Heard("stage done") && Heard("all done"));
        Assert.Equal("Walk out through the door", Shown("TutText"));
        // Putting the player on DoorTrigger removes the tutorial within one 0.1 s step. The level
        // then waits, and only after 2 s more is it InLevel.
        Find("Player").transform.position = Find("DoorTrigger").transform.position;
        Play("0.1");
        Assert.Null(Find("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutDone"));
        Assert.Equal(GameState.WaitingForNextLevel, LevelScript.main.state);
        Play("2");
        Assert.Equal(GameState.InLevel, LevelScript.main.state);
    }

    [Fact]
    public void Job09_WavesToTheBedAndCredits()
    {
        Fresh("Main", 1);
        var level = LevelScript.main;
        var spawner = Get<CloudSpawnerScript>("Spawner");
        Play("0.1");
        Assert.Null(Find("Tutorial"));
        Assert.Equal(GameState.WaitingForNextLevel, level.state);
        Play("2");
        Assert.Equal(GameState.InLevel, level.state);
        Assert.NotEmpty(Clouds);
        Play("6");
        Assert.Equal(GameState.LevelEnding, level.state);
        // The spawner is stopped once the level is ending; the next step moves to
        // WaitingForNextLevel with WaveNo advanced from 0 to 1.
        spawner.StopSpawning(true);
        Play("0.1");
        Assert.Equal(GameState.WaitingForNextLevel, level.state);
        Assert.Equal(1, level.WaveNo);
        Find("Player").transform.position = Find("Toybox").transform.position;
        Play("0.1");
        Assert.True(Find("InteractPrompt").activeSelf && Heard("toy jingle"));

        // Jumping to the last wave changes what follows its end: the state becomes Finished rather
        // than waiting, and reaching the Bed loads Credits.
        level.SetWave(spawner.WaveSettings.Length - 1);
        Play("6.1");
        spawner.StopSpawning(true);
        Play("0.1");
        Assert.Equal(GameState.Finished, level.state);
        Find("Player").transform.position = Find("Bed").transform.position;
        Play("0.1");
        Assert.Equal("Credits", Engine.Scene);
    }

    [Fact]
    public void Job10_CloudsSpawnOnTheEdgeTowardTheirTarget()
    {
        Fresh("Main", 1);
        Play("0.1");
        var spawner = Get<CloudSpawnerScript>("Spawner");
        var gun = Find("Gun").transform;
        for (int wave = 0; wave < 3; wave++)
        {
            var cloud = OneCloud(wave);
            var settings = spawner.WaveSettings[wave];
            var at = Camera.main.WorldToViewportPoint(cloud.transform.position);
            // The smallest of the four distances to a viewport edge is below 1e-3, so the cloud
            // starts on the edge of the view.
            Assert.True(new[] { at.x, 1 - at.x, at.y, 1 - at.y }.Min() < 1e-3);
            Assert.Equal(gun.position.y, cloud.transform.position.y, 3);
            Assert.InRange(cloud.startsize, 1, settings.MaxCloudSize - 1);
            var velocity = cloud.GetComponent<Rigidbody>().velocity;
            // Speed is CloudSpeed divided by startsize. For example, a size-2 cloud moves at half
            // the speed a size-1 cloud would in the same wave.
            Assert.Equal(settings.CloudSpeed / cloud.startsize, velocity.magnitude, 3);
            // Wave 0 aims at the player and wave 1 at the origin at gun height. Wave 2's direction
            // is left unchecked, and only its Homing flag is asserted.
            var target = wave == 0 ? Find("Player").transform.position : new Vector3(0, gun.position.y, 0);
            if (wave < 2) Assert.True(Vector3.Angle(velocity, target - cloud.transform.position) < 0.5f);
            Assert.Equal(wave == 2, cloud.Homing);
        }
    }

    [Fact]
    public void Job11_BeamShrinksAndBurstsClouds()
    {
        Fresh("Main", 1);
        // Holding Mouse0 with the mouse at one point keeps the beam lit in one direction. The
        // cloud is then placed on the beam and stopped, so it stays inside it.
        Play("0.5 mouse=1600,450 hold=Mouse0");
        var cloud = OneCloud();
        cloud.startsize = 2;
        cloud.transform.position = Find("LightBeam").transform.position;
        cloud.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Play("0.2 mouse=1600,450 hold=Mouse0");
        Assert.Same(cloud.glowMat, cloud.GetComponent<ParticleSystemRenderer>().material);
        Assert.True(cloud.transform.localScale.x < 0.6f && Find("Pulses").activeSelf);
        // After the burst the count falls from 3 to 2, and exactly two clouds of startsize 1
        // remain.
        Assert.Equal(3, CloudScript.CloudCount);
        Play("0.9 mouse=1600,450 hold=Mouse0");
        Assert.True(cloud == null);
        Assert.Equal(new[] { 1, 1 }, Clouds.Select(c => c.GetComponent<CloudScript>().startsize));
        Assert.Equal(2, CloudScript.CloudCount);
        Assert.NotNull(Find("CloudExplosion(Clone)"));
        // Size 1 bursts alone: no smaller cloud shows on any frame.
        var sizes = Enumerable.Range(0, 30).SelectMany(_ => { Play("0.02 mouse=1600,450 hold=Mouse0"); return Clouds.Select(c => c.GetComponent<CloudScript>().startsize).ToList(); });
        Assert.DoesNotContain(0, sizes.ToList());
        Assert.Empty(Clouds);
        Assert.Equal(0, CloudScript.CloudCount);
        Assert.False(Find("Pulses").activeSelf);
    }

    [Fact]
    public void Job12_PlayerMovesAimsAndLightsTheTorch()
    {
        Fresh("Main", 1);
        var player = Find("Player").transform;
        var script = player.GetComponent<PlayerScript>();
        Play("1 Horizontal=1 mouse=1600,450");
        // One second of Horizontal=1 moves the player 5 units on x, and the mouse at 1600,450
        // turns the player to a yaw of 90.
        Assert.Equal(5, player.position.x, 1);
        Assert.Equal(90, player.rotation.eulerAngles.y, 0);
        var animator = Get<Animator>("Model");
        Assert.True(animator.GetFloat("SpeedParam") > 0);
        script.AlternativeMovement = true;
        Play("1 Vertical=1 mouse=1600,450");
        // With AlternativeMovement on, Vertical=1 also carries the player another 5 units along +x
        // here.
        Assert.Equal(10, player.position.x, 1);

        Play("0.2 hold=Mouse0 mouse=1600,450");
        // materials[2] is the flashlight's emissive part; its _EMISSION keyword follows the torch.
        Assert.True(script.Torch.enabled && script.LightBeam.activeSelf && Heard("torch click"));
        Assert.True(script.Flashlight.GetComponent<Renderer>().materials[2].IsKeywordEnabled("_EMISSION"));
        // The wall is about 7.5 ahead of the gun, so the beam is 7.5/20 of its first scale.
        Assert.Equal(2 * 7.5f / 20, script.LightBeam.transform.localScale.z, 1);
        Play("0.1 mouse=1600,450");
        Assert.False(script.Torch.enabled || script.LightBeam.activeSelf);

        // Look-stick input turns the player to 180 and lights the torch without Mouse0 being held,
        // overriding the mouse aim.
        Play("0.5 LookY=1 mouse=1600,450");
        Assert.Equal(180, player.rotation.eulerAngles.y, 0);
        Assert.True(script.Torch.enabled);
        // The mouse moves off its last point first, so the next steps are read as mouse input.
        // With FlashlightIsToggle, a press followed by a release leaves the torch on.
        Play("0.1 mouse=1600,460");
        script.FlashlightIsToggle = true;
        Play("0.1 hold=Mouse0 mouse=1600,460", "0.1 mouse=1600,460");
        Assert.True(script.Torch.enabled);
        // Facing east, a walk ahead and to the right strafes right, ahead and to the left strafes left.
        Play("0.3 LookX=1 Vertical=1 Horizontal=1");
        Assert.Equal(0.5f, animator.GetFloat("Strafe"), 1);
        Assert.Equal(1.7f, animator.GetFloat("SpeedParam"), 1);
        Play("0.3 LookX=1 Vertical=1 Horizontal=-1");
        Assert.Equal(-0.5f, animator.GetFloat("Strafe"), 1);
        Assert.Equal(1.7f, animator.GetFloat("SpeedParam"), 1);
    }

    [Fact]
    public void Job13_HitsCostHealthThenRegenOrDeath()
    {
        Fresh("Main", 1);
        Play("0.1");
        var cloud = OneCloud();
        cloud.startsize = 3;
        cloud.transform.position = Find("Player").transform.position;
        cloud.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
        Play("0.1");
        var bar = Get<Slider>("HealthBar");
        var fill = Get<Image>("Fill");
        // After the size-3 cloud reaches the player, health stands at 17 of 20 (0.85), and two
        // clouds of startsize 2 take its place.
        Assert.Equal(17f / 20, bar.value, 3);
        Assert.True(Heard("ouch") && cloud == null);
        Assert.Equal(new[] { 2, 2 }, Clouds.Select(c => c.GetComponent<CloudScript>().startsize));
        Play("0.5");
        // Health stays at 0.85 for 0.5 s, and for 2.3 s after spawning stops, so regeneration
        // waits. By 0.5 s later it has begun, and the fill's green is exactly 0.5.
        Assert.Equal(17f / 20, bar.value, 3);
        Get<CloudSpawnerScript>("Spawner").StopSpawning(true);
        Play("2.3");
        Assert.Equal(17f / 20, bar.value, 3);
        Assert.Equal(Get<HealthBarColour>("HealthBar").HealthColours.Evaluate(bar.value).g, fill.color.g, 3);
        Play("0.5");
        Assert.True(bar.value > 17f / 20);
        Assert.Equal(0.5f, fill.color.g);

        // A hit of 20 takes the rest of the health at once, which ends the game.
        Find("Player").GetComponent<PlayerScript>().HitByCloud(20);
        Assert.True(Heard("death") && Find("GameOverPanel").activeSelf && !Find("Torch").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(LevelScript.main.Music.isPlaying || LevelScript.main.DoorAudio.isPlaying);
    }

    [Fact]
    public void Job14_TryAgainKeepsTheWaveAndMenuGoesBack()
    {
        Fresh("Main", 1);
        Play("0.1");
        LevelScript.main.SetWave(2);
        Play("0.1");
        Find("Player").GetComponent<PlayerScript>().HitByCloud(20);
        // TryAgain reloads Main without the tutorial, keeps wave 2, starts the level straight away
        // and restores timeScale to 1.
        Play("0.1 call=GameOverPanel.TryAgain", "0.3");
        Assert.Equal("Main", Engine.Scene);
        Assert.Null(Find("Tutorial"));
        Assert.Equal(2, LevelScript.main.WaveNo);
        Assert.Equal(GameState.InLevel, LevelScript.main.state);
        Assert.Equal(1, Time.timeScale);

        Find("Player").GetComponent<PlayerScript>().HitByCloud(20);
        // Audio pause is forced on so the last assert shows that GoToMenu clears it.
        AudioListener.pause = true;
        Play("0.1 call=GameOverPanel.GoToMenu");
        Assert.Equal("Menu", Engine.Scene);
        Assert.True(Heard("negative") && Time.timeScale == 1 && !AudioListener.pause);
    }

    [Fact]
    public void Job15_PauseResumeAndQuit()
    {
        Fresh("Main", 1);
        Play("0.1 press=Menu", "0.5 Horizontal=1");
        Assert.True(Find("PausePanel").activeSelf && AudioListener.pause && Heard("pause"));
        Assert.Equal(0, Time.timeScale);
        // While paused, 0.5 s of Horizontal=1 leaves the player at x 0, since timeScale is 0.
        Assert.Equal(0, Find("Player").transform.position.x);
        Assert.True(LevelScript.main.Music.ignoreListenerPause && !LevelScript.main.DoorAudio.ignoreListenerPause);
        Play("0.1 press=Menu");
        Assert.False(Find("PausePanel").activeSelf || AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        // Quitting from the pause menu reaches Menu; ClickPlay must then still load Main, with the
        // pause's timeScale and audio pause undone.
        Play("0.1 press=Menu", "0.1 call=PauseMenu.OnQuitClicked", "1.6 call=MenuCanvas.ClickPlay");
        Assert.Equal("Main", Engine.Scene);
        Assert.False(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Job16_DebugKeys()
    {
        Fresh("Main", 1);
        QualitySettings.SetQualityLevel(2);
        var post = Get<PostProcessingBehaviour>("MainCamera");
        Play("0.1");
        Assert.Equal("FPS: 50\nQ:2 V: 1", Get<Text>("FPS").text);
        // Alpha1 drops quality to 0 and turns post-processing off; after Alpha2 and Alpha1 again,
        // quality is 1 and post-processing is back on.
        Play("0.1 press=Alpha1");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(post.enabled);
        Play("0.1 press=Alpha2", "0.1 press=Alpha1");
        Assert.True(post.enabled);
        Assert.Equal("FPS: 50\nQ:1 V: 0", Get<Text>("FPS").text);
        // Space moves wave 0 on to 1, but at wave 4 it leaves the wave at 4.
        Play("0.1 press=Space");
        Assert.Equal(1, LevelScript.main.WaveNo);
        LevelScript.main.SetWave(4);
        Play("0.1 press=Space");
        Assert.Equal(4, LevelScript.main.WaveNo);
    }

    [Fact]
    public void Job17_RoomEffects()
    {
        Fresh("Main", 1);
        var lightning = Get<LightFlickerRenvevik>("LightningLight");
        // Over 75 frames, lightning intensity and poster yaw are rounded and paired, and both the
        // (0.1, 180) and (1, 0) pairings must occur.
        var seen = Enumerable.Range(0, 75).Select(_ => { Engine.Frame(); return (MathF.Round(lightning.OurLight.intensity, 1), MathF.Round(Find("Poster").transform.rotation.eulerAngles.y)); }).ToList();
        Assert.Contains((0.1f, 180f), seen);
        Assert.Contains((1f, 0f), seen);
        Assert.True(lightning.GetLightFlickerEndEvent());
        Assert.Equal(60, Find("LightShaft").transform.rotation.eulerAngles.x, 1);
        Play("0.1 call=Footsteps.PlayFootStepSound");
        Assert.Single(Engine.Played, c => c.StartsWith("step "));
        // The trail is captured while the projectile exists. After 0.5 s the projectile is gone
        // and the trail has no parent; 1 s later the trail is gone too.
        var trail = Find("Trail");
        Play("0.5");
        Assert.Null(Find("Projectile"));
        Assert.True(trail != null && trail.transform.parent == null);
        Play("1");
        Assert.True(trail == null);
    }

    [Fact]
    public void Job18_MaterialFactoryCachesAndDisposes()
    {
        // The shader is constructed first so the factory can find it by that name, whereas a name
        // with no shader throws ArgumentException.
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        factory.Dispose();
        // The material is destroyed only once a frame runs, so bloom reads as null after it, and
        // the next Get builds a new material.
        Engine.Frame();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void CloudsOutOfViewTurnBackAndHomingCloudsSeekTheGun()
    {
        Fresh("Main", 1);
        Play("0.1");
        var gun = Find("Gun").transform;
        var cloud = OneCloud();
        var body = cloud.GetComponent<Rigidbody>();
        // A cloud out at x 30 moving further out turns back toward the gun within one frame and
        // keeps its speed of 5.
        cloud.transform.position = new Vector3(30, 1, 0);
        body.velocity = new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.Equal(5, body.velocity.magnitude, 3);
        Assert.True(Vector3.Angle(body.velocity, gun.position - cloud.transform.position) < 1);

        // A homing cloud at z 8 still heads within 5 degrees of +x after one frame. After 1.6 s
        // its speed is 3 and it points at the gun.
        cloud.transform.position = new Vector3(0, 1, 8);
        cloud.Homing = true;
        Engine.Frame();
        Assert.True(Vector3.Angle(body.velocity, new Vector3(1, 0, 0)) < 5);
        Play("1.6");
        Assert.Equal(3, body.velocity.magnitude, 2);
        Assert.True(Vector3.Angle(body.velocity, gun.position - cloud.transform.position) < 1);
    }

    [Fact]
    public void TutorialLookStickSkipsTheTorchStage()
    {
        Fresh("Main");
        Play("1.1 Vertical=1", "1.1 MouseX=1");
        Assert.Equal("Hold the mouse button to light the torch", Shown("TutText"));
        // A single 0.02 s of LookX completes the torch stage at once.
        Play("0.02 LookX=0.5");
        Assert.Equal("Let go of the torch for a second", Shown("TutText"));
    }

    [Fact]
    public void SetWaveCancelsThePendingLevelEnd()
    {
        Fresh("Main", 1);
        Play("0.1");
        LevelScript.main.SetWave(1);
        // Five seconds into wave 1 the level has not yet ended. After SetWave(2), 1.5 s more still
        // finds it InLevel, although Job09 sees a wave end after 6 s.
        Play("5");
        LevelScript.main.SetWave(2);
        Play("1.5");
        Assert.Equal(GameState.InLevel, LevelScript.main.state);
    }
}

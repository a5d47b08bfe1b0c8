/*
 * Tests for the small per-object behaviours: the sun and enemy placement, blinking lights and UI,
 * the frame-rate label, snow following, button press scaling, ground slots, the eagle controller,
 * sound settings and the static fade and look helpers on SystemManager. Most tests launch the
 * game, change one value or start one coroutine, wait long enough for the relevant updates or
 * fades to run, and then compare transforms, colours or values. Where a private field or an angle
 * rule needs exact inputs, the test data is chosen so the expected value can be traced by hand.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ComponentTests : GameTest
{
    [Fact]
    public void TheSunFacesTheCameraWithItsXLocked()
    {
        PlayerPrefs.SetInt("LEVEL", 3);
        Launch();
        Do("wait 0.1");
        Vector3 toCamera = Camera.main.transform.position - Main.sun.transform.position;
        // Only yaw follows the camera: pitch is held at 0, checked to three decimals, and yaw to
        // one decimal.
        Assert.Equal(0f, Main.sun.transform.eulerAngles.x, 3);
        Assert.Equal(Quaternion.LookRotation(toCamera).eulerAngles.y, Main.sun.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void AnEnemyIsKeptAboveTheGroundOnlyInY()
    {
        Launch();
        GameObject enemy = Pool.GetObjectPool(Main.enemyBirdPrefab).GetInstance();
        // The enemy starts below ground at y -5; one update lifts only y, to 1, and leaves x -50
        // and z 300 untouched.
        enemy.transform.position = new Vector3(-50, -5, 300);
        Do("wait 0.05");
        Assert.Equal(new Vector3(-50, 1, 300), enemy.transform.position);
    }

    [Fact]
    public void ABlinkingLightPulsesOnUnscaledTimeAndBlinkUIPrefersTheImage()
    {
        Launch();
        GameObject house = Pool.GetObjectPool(Main.housePrefab[0]).GetInstance();
        Material light = house.transform.FindChild("Illumination").GetComponent<Renderer>().material;
        Do("wait 0.1");
        // With time stopped, the emission colour still changes over half a second, so the pulse
        // runs on unscaled time.
        Time.timeScale = 0;
        Color before = light.GetColor("_EmissionColor");
        Do("wait 0.5");
        Assert.NotEqual(before, light.GetColor("_EmissionColor"));

        Time.timeScale = 1;
        // The object carries both an Image and a Text. BlinkUI picks the Image, so the Image
        // colour blinks toward black while the Text stays white.
        var both = new GameObject("both", typeof(RectTransform), typeof(Image), typeof(Text), typeof(BlinkUI));
        both.GetComponent<BlinkUI>().color2 = Color.black;
        Do("wait 0.5");
        Assert.Equal(BlinkUI.UIType.Image, both.GetComponent<BlinkUI>().uiType);
        Assert.NotEqual(Color.white, both.GetComponent<Image>().color);
        Assert.Equal(Color.white, both.GetComponent<Text>().color);
    }

    [Theory]
    [InlineData(61, 0, 0, 0, 0)]
    [InlineData(55, 1, 1, 1, 1)]
    [InlineData(45, 0, 1, 1, 1)]
    [InlineData(35, 0, 1, 0, 1)]
    [InlineData(15, 1, 0, 0, 1)]
    [InlineData(5, 0, 0, 0, 1)]
    public void TheFrameRateTextTakesTheColourOfItsBand(float fps, float r, float g, float b, float a)
    {
        Launch();
        FPS counter = Obj("fpsText").GetComponent<FPS>();
        // the average the next frame (1/60 s) moves by a tenth lands on 1/fps
        typeof(FPS).GetField("deltaTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(counter, (1f / fps - 0.1f / 60f) / 0.9f);
        Do("wait 0.01");
        Assert.Equal(new Color(r, g, b, a), counter.fpsText.color);
        // The label is the rate as computed, followed by " fps", so 55 shows as "55 fps".
        Assert.Equal(fps + " fps", counter.fpsText.text);
    }

    [Fact]
    public void TheSnowStays12AheadOfTheRigButNeverBelowMinZ()
    {
        Launch();
        // At rig z 40 the snow sits at z 52, copying x and y. At rig z −150 it would go to −138,
        // but it is held at −100.
        Move.transform.position = new Vector3(3, 20, 40);
        Do("wait 0.05");
        Assert.Equal(new Vector3(3, 20, 52), Main.snowParticle.transform.position);
        Move.transform.position = new Vector3(0, 20, -150);
        Do("wait 0.05");
        Assert.Equal(-100f, Main.snowParticle.transform.position.z);
    }

    [Fact]
    public void APressedButtonShrinksAndComesBack()
    {
        Launch();
        var button = Obj("title").GetComponent<ButtonEvent>();
        // Null pointer data is enough here; the button shrinks to 0.9 within 0.25 s and returns to
        // full size after release.
        button.OnPointerDown(null);
        Do("wait 0.25");
        Assert.Equal(Vector3.one * 0.9f, button.transform.localScale);
        button.OnPointerUp(null);
        Do("wait 0.25");
        Assert.Equal(Vector3.one, button.transform.localScale);
    }

    [Fact]
    public void ChildObjPosRecordsItsSlotsHiddenAndActiveSwitchesThem()
    {
        Launch();
        GameObject ground = Pool.GetObjectPool(Main.groundPrefab[0]).GetInstance();
        var slots = ground.GetComponent<ChildObjPos>();
        // The first ground slot records position (−25, 0, −20) and rotation (0, 90, 0), and its
        // children start hidden. Each "Active" message switches them, so two messages bring child
        // 1 back to hidden.
        Assert.Equal(new Vector3(-25, 0, -20), slots.childPosition[0]);
        Assert.Equal(new Vector3(0, 90, 0), slots.childRotation[0]);
        Assert.False(ground.transform.GetChild(0).gameObject.activeSelf);
        ground.SendMessage("Active");
        Assert.True(ground.transform.GetChild(1).gameObject.activeSelf);
        ground.SendMessage("Active");
        Assert.False(ground.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheEagleControllerDrivesItsCharacter()
    {
        Launch();
        Animator animator = Main.player.GetComponent<Animator>();
        // Space, H and a touch-then-release each fire one trigger, recorded in that order.
        Do("key Space", "key H", "touch 210 375", "release");
        Assert.Equal(new[] { "Soar", "Hit", "Attack" }, animator.triggers);

        Input.SetKey(KeyCode.N, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Input.SetKey(KeyCode.W, true);
        Do("wait 1");
        var eagle = Main.player.GetComponent<BaldEagleLiteCharacterScript>();
        // While they are held, N drives upDown to −1, RightArrow drives yaw to 1 and W drives
        // forward acceleration to 1; the animator's upDown follows.
        Assert.Equal((-1f, 1f, 1f), (eagle.upDown, eagle.yawVelocity, eagle.forwardAcceleration));
        Assert.Equal(-1f, animator.GetFloat("upDown"));
        Input.SetKey(KeyCode.N, false);
        Input.SetKey(KeyCode.U, true);
        Do("wait 0.2");
        // After N is released and U is held for 0.2 s, upDown has only moved partway from −1, so
        // it changes gradually rather than jumping.
        Assert.InRange(eagle.upDown, -0.5f, -0.3f);
    }

    [Fact]
    public void EverySoundIsSilentWhileItsSettingIsOff()
    {
        Launch();
        SoundManager sound = SoundManager.Instance;
        // The settings are read on each call, so turning them off after launch silences every play
        // call and keeps BGM stopped.
        PlayerPrefs.SetInt("SE", 0);
        PlayerPrefs.SetInt("BGM", 0);
        int played = SE.played.Count;
        sound.PlaySE(sound.SE_good);
        sound.PlayStopSE(sound.SE_meter, true);
        sound.PlayBGM(sound.SE_title);
        sound.StartCoroutine(sound.FadeInBGM(sound.SE_title, 1));
        Assert.Equal(played, SE.played.Count);
        Assert.False(sound.audioBGM.isPlaying);

        PlayerPrefs.SetInt("SE", 1);
        PlayerPrefs.SetInt("BGM", 1);
        sound.PlayStopSE(sound.SE_meter, true);
        // PlayStopSE with true leaves the clip playing; with false it stops the sound and clears
        // the clip.
        Assert.True(SE.isPlaying && SE.clip == sound.SE_meter);
        sound.PlayStopSE(sound.SE_meter, false);
        Assert.Null(SE.clip);
        sound.StartCoroutine(sound.FadeInBGM(sound.BGM_main, 1));
        Do("wait 1.1");
        Assert.Equal(1f, sound.audioBGM.volume);
        // This fades the volume from 1 to 0.2 over 0.5 s; the 0.6 s wait lets it settle exactly at
        // 0.2.
        sound.StartCoroutine(sound.FadeBGM(sound.audioBGM, 1, 0.2f, 0.5f));
        Do("wait 0.6");
        Assert.Equal(0.2f, sound.audioBGM.volume);
        sound.StartCoroutine(sound.FadeOutChangeBGM(sound.SE_title));
        Do("wait 1");
        Assert.Same(sound.SE_title, sound.audioBGM.clip);
        sound.StopBGM();
        Assert.False(sound.audioBGM.isPlaying);
    }

    [Theory]
    [InlineData(350, 350)]
    [InlineData(-10, 350)]
    [InlineData(30, 30)]
    [InlineData(90, 60)]
    [InlineData(200, 300)]
    public void ClampAngleWorksAcross0Degrees(float angle, float clamped)
    {
        Assert.Equal(clamped, SystemManager.ClampAngle(angle, 300, 60), 3);
    }

    [Fact]
    public void TheFadesAndLookHelpersReachTheirEnds()
    {
        Launch();
        Do("press title", "wait 1");
        var image = Obj("letterBox").GetComponent<Image>();
        var text = Obj("StageNameText(Clone)").GetComponent<Text>();
        var group = Obj("titlePanel").GetComponent<CanvasGroup>();
        Light light = Main.playerLight;
        var host = SystemManager.Instance;
        // All the fades run at once, and each ends within about 0.5 s, so after 1 s every one is
        // at its end value.
        host.StartCoroutine(SystemManager.FadeCameraFOV(80, 60, 0.5f));
        host.StartCoroutine(SystemManager.FadeSkyTopColor(Color.black, Color.red, 0.1f, 0.5f));
        host.StartCoroutine(SystemManager.FadeSkyBottomColor(Color.black, Color.green, 0.1f, 0.5f));
        host.StartCoroutine(SystemManager.FadeFogColor(Color.black, Color.cyan, 0.5f));
        host.StartCoroutine(SystemManager.FadeLight(light, 5, 2, 0.5f));
        host.StartCoroutine(SystemManager.SmoothChangeEmission(Main.sun, 0.5f, Color.yellow));
        host.StartCoroutine(SystemManager.FadeImageColor(image, Color.white, Color.clear, 0, 0.5f));
        host.StartCoroutine(SystemManager.FadeText(text, 0, 0.5f));
        host.StartCoroutine(SystemManager.FadeCanvasGrounp(group, 0, 0.5f));
        host.StartCoroutine(SystemManager.FadeBlur(0, 3, 0, 0.5f, true));
        host.StartCoroutine(SystemManager.FadeTimeScale(1, 0.5f, 0, 0.5f));
        Do("wait 1");

        Assert.Equal(60f, Camera.main.fieldOfView);
        Assert.Equal((Color.red, Color.green, Color.green), (Main.gradientSkybox.GetColor("_Color1"), Main.gradientSkybox.GetColor("_Color2"), Main.gradientSkybox.GetColor("_Color3")));
        Assert.Equal((Color.cyan, 2f), (RenderSettings.fogColor, light.intensity));
        Assert.Equal(Color.yellow, Main.sun.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
        // Faded UI objects are deactivated at the end, and the text alpha and the group alpha are
        // both back at 1 afterwards.
        Assert.False(image.gameObject.activeSelf || text.gameObject.activeSelf || group.gameObject.activeSelf);
        Assert.Equal((1f, 1f), (text.color.a, group.alpha));
        Assert.Equal((true, 3, 1f), (Camera.main.GetComponent<Blur>().enabled, Camera.main.GetComponent<Blur>().iterations, Camera.main.GetComponent<Blur>().blurSpread));
        // The time-scale fade also sets the BGM pitch, so both end at 0.5.
        Assert.Equal((0.5f, 0.5f), (Time.timeScale, SoundManager.Instance.audioBGM.pitch));

        SystemManager.SetEmissionColor(Main.sun, "#FF8000", 2);
        // Example: 0x80 is 128, and 128/255 × 2 ≈ 1.0039216. Every channel, alpha included, is
        // multiplied by the intensity 2.
        Assert.Equal(new Color(2, 1.0039216f, 0, 2), Main.sun.GetComponent<Renderer>().material.GetColor("_EmissionColor"));
        Transform target = Main.player.transform, self = Main.sun.transform;
        // A speed of 1000 is large enough that one call turns the sun fully to face the player.
        SystemManager.SmoothLookAtUnscale(target, self, 1000);
        Assert.Equal(Quaternion.LookRotation(target.position - self.position).eulerAngles, self.eulerAngles);
    }
}

/*
 * Exercises the launcher, brightness screen, title screen, intro, credits, debug level keys and
 * loading sprite, each set up on its own. The tests drive keys and time, then read the active
 * scene name or the fills and alphas of images. An empty scene name means nothing has been loaded
 * yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartAndMenusTests : GameTest
{
    [Fact]
    public void J1_Launch_LoadsThePcSceneWithoutHeadsetAndTheVrSceneWithOne()
    {
        Go("Launcher", Vector3.zero, typeof(GameLauncher));
        Engine.Tick(Dt);
        // Without a headset the launcher loads "Luminosity"; with one it goes to "Menu".
        Assert.Equal("Luminosity", SceneManager.GetActiveScene().name);

        OVRPlugin.hmdPresent = true;
        Go("Launcher", Vector3.zero, typeof(GameLauncher));
        Engine.Tick(Dt);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J2_Brightness_ClampsTheLevelFillsTheBarsAndDrivesThePostEffect()
    {
        var controller = Go("Luminosity", Vector3.zero, typeof(LuminosityController)).GetComponent<LuminosityController>();
        controller.LuminosityRange = 2;
        controller.FillSpeed = 0.5f;
        controller.ImageLevels = new Image[5];
        for (int i = 0; i < 5; i++) { controller.ImageLevels[i] = NewImage(); controller.ImageLevels[i].fillAmount = 0; }
        var fx = Go("Camera", Vector3.zero, typeof(Camera), typeof(PostProcessFXs)).GetComponent<PostProcessFXs>();
        fx.ControlledByStatic = true;
        fx.BrightnessLevel = 7;

        // Four steps down stop at −LuminosityRange, or −2, so only the first of the five bars
        // fills, reaching 0.5 after 1 s at a fill speed of 0.5.
        for (int i = 0; i < 4; i++) controller.Down();
        Run(1f);
        Assert.Equal(-2, controller.CurrentLevel);
        Assert.Equal(0.5f, controller.ImageLevels[0].fillAmount, 3);
        Assert.Equal(0f, controller.ImageLevels[1].fillAmount);
        // BrightnessLevel 7 has no effect because the effect follows the static level, and −2
        // becomes −0.02 in the shader.
        Assert.Equal(-0.02f, Graphics.LastBlitMaterial.GetFloat("_Brightness"), 4);

        // Nine steps up stop at 2, and 2 s at 0.5 per second fills each bar to 1.
        for (int i = 0; i < 9; i++) controller.Up();
        Run(2f);
        Assert.Equal(2, LuminosityController.LuminosityLevel);
        Assert.All(controller.ImageLevels, img => Assert.Equal(1f, img.fillAmount));

        controller.LoadScene();
        Engine.Tick(Dt);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J3_TitleScreen_WaitsForAKeyThenFadesAndLoadsTheIntro()
    {
        var starter = Go("Starter", Vector3.zero, typeof(GameStarter)).GetComponent<GameStarter>();
        starter.FadeDuration = 0.5f;
        starter.FadeImages = new[] { NewImage(), NewImage() };
        foreach (Image img in starter.FadeImages) img.color = new Color(0, 0, 0, 0);

        Run(2f);
        Assert.Equal(0f, starter.FadeImages[1].color.a);
        Assert.Equal("", SceneManager.GetActiveScene().name);

        Input.SetKey(KeyCode.Space, true);
        // Each 0.125 s tick adds 0.25 alpha over the 0.5 s fade, so the third tick stands at 0.75
        // with nothing loaded and the fourth loads the intro.
        Engine.Tick(Dt);
        Assert.Equal(0.25f, starter.FadeImages[0].color.a, 3);
        Engine.Tick(Dt);
        Engine.Tick(Dt);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Engine.Tick(Dt);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J4_Intro_RevealsAnImagePerKeyAndActivatesGameplayAfterTheFade()
    {
        var linear = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        var intro = Go("Intro", Vector3.zero, typeof(IntroTransition)).GetComponent<IntroTransition>();
        intro.Canvas = NewImage("Canvas").rectTransform;
        intro.IntroImages = new[] { NewImage(), NewImage() };
        foreach (Image img in intro.IntroImages) img.fillAmount = 0;
        intro.FillAnimation = intro.FireIntensityAnimation = linear;
        intro.FireObject = Go("Fire", Vector3.zero, typeof(Fire)).GetComponent<Fire>();
        intro.FireSound = Go("FireSound", Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        intro.FireSound.clip = Clip(5);
        var vignette = Go("Camera", Vector3.zero, typeof(Camera), typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration));
        intro.CameraTransform = vignette.GetComponent<Camera>();
        var effect = vignette.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        intro.FireEndPos = new Vector3(8, 0, 0);
        intro.FadeDuration = 1;

        Engine.Tick(Dt);
        Input.SetKey(KeyCode.Space, true);
        // Holding space for half of the linear fill leaves the first image at 0.5 and the fire
        // halfway to x = 8, while fire and canvas both bob by 0.5 × sin(time).
        Run(0.5f);
        Assert.True(intro.FireSound.isPlaying);
        Assert.Equal(0.5f, intro.IntroImages[0].fillAmount, 3);
        Assert.Equal(4f, intro.FireObject.transform.position.x, 3);
        Assert.Equal(0.5f * Mathf.Sin(Time.time), intro.FireObject.transform.position.y, 3);
        Assert.Equal(0.5f * Mathf.Sin(Time.time), intro.Canvas.anchoredPosition3D.y, 3);
        Assert.Equal(5f, intro.FireObject.m_Brightness, 3);
        Input.SetKey(KeyCode.Space, false);
        // A fill once started goes on after space is released and reaches 1 within the next 0.5 s.
        Run(0.5f);
        Assert.Equal(1f, intro.IntroImages[0].fillAmount);
        Assert.Equal(0f, intro.IntroImages[1].fillAmount);

        Press(KeyCode.Space);
        Run(0.25f);
        // The second press lands while the second image is still filling, so the intro stays
        // unloaded until the fill and fade end.
        Press(KeyCode.Space); // ignored while the image is still filling
        Assert.True(intro.IntroImages[1].fillAmount > 0);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Run(0.5f);
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, effect.intensity);
    }

    [Fact]
    public void J5_Credits_RiseAndReturnToTheMenu()
    {
        var credits = Go("Credits", Vector3.zero, typeof(Credits)).GetComponent<Credits>();
        credits.transformCredits = Go("Text", Vector3.zero).transform;
        credits.CreditsSpeed = 2;
        credits.sendToMenu = 1;
        // At speed 2 the text climbs 2 units in 1 s, and the menu loads on the tick after the 1 s
        // delay.
        Run(1f);
        Assert.Equal(2f, credits.transformCredits.position.y, 3);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Engine.Tick(Dt);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J6_DebugLevelKeys_LoadTheBuildIndexOfTheDigit()
    {
        Go("Loader", Vector3.zero, typeof(SceneLoader));
        // A non-digit key loads nothing; a digit loads the build index it names.
        Press(KeyCode.W);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Press(KeyCode.Alpha3);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Go("Loader", Vector3.zero, typeof(SceneLoader));
        Press(KeyCode.Alpha9);
        Assert.Equal(9, Application.loadedLevel);
    }

    [Fact]
    public void J7_LoadingSprite_EasesUpAndDownFlippingDirectionAtEachEnd()
    {
        var image = NewImage();
        image.gameObject.AddComponent<LoadingSprite>().Period = 1;
        // With a period of 1, the fill follows 3t² − 2t³: at t = 0.25 that is 0.15625 on the way
        // up and 1 − 0.15625 = 0.84375 on the way down, and the direction flips at each end.
        Run(0.25f);
        Assert.Equal(0.15625f, image.fillAmount, 4);
        Run(0.75f);
        Assert.False(image.fillClockwise);
        Run(0.25f);
        Assert.Equal(0.84375f, image.fillAmount, 4);
        Run(0.875f);
        Assert.True(image.fillClockwise);
    }
}

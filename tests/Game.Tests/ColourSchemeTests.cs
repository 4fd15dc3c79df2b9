/*
 * Checks that each colour listener component recolours its target from the config system's tint
 * and inversion flag, and that a disabled listener stops following later changes. The targets are
 * materials, outlines, texts, the camera, lighting, the skybox, particles and an ink brush. Each
 * test boots the world and builds targets with Make or Body. It attaches listeners through On so
 * their fields exist before they wake, then checks the grey start colour. It then picks a tint
 * through the settings bridge, flips inversion on GM_ConfigSystem, and checks again. The last test
 * checks that the phone share button opens two compose links built from the current language's
 * line.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColourSchemeTests : World
{
    /// <summary>
    /// Expected colour after Boot, before any tint is chosen: no saturation at value 0.9.
    /// Assertions compare it exactly, so listeners must produce this exact float colour.
    /// </summary>
    private static readonly Color Grey = Color.HSVToRGB(0f, 0f, 0.9f);
    /// <summary>
    /// Expected colour after ChooseTint. Compared with Assert.Equal, so it must match the
    /// listeners' result bit for bit.
    /// </summary>
    private static readonly Color Tint = Color.HSVToRGB(0.2f, 0.5f, 0.9f);
    /// <summary>
    /// Two distinct instances, so reference equality shows which texture of the normal/inverted
    /// pair a component applied.
    /// </summary>
    private readonly Texture normalTex = new Texture(), invertedTex = new Texture();

    /// <summary>Boots with one texture override, as the config system's inspector lists them.</summary>
    private void BootWithOverride()
    {
        // Boot must come first, since the override is written into GM_ConfigSystem.instance, which
        // only exists afterwards.
        Boot();
        // Written by field name through reflection, so renaming textureOverrides breaks this only
        // at run time.
        EngineHost.SetField(GM_ConfigSystem.instance, "textureOverrides",
            new[] { new GM_Config_ColorTextures { normal = normalTex, inverted = invertedTex } });
    }

    /// <summary>The chosen tint: hue 0.2 at half saturation, through the settings menu.</summary>
    private static void ChooseTint()
    {
        // A fresh bridge each call, so the tint goes through the same entry points as the menu.
        // Saturation is set before hue here, while the slider test uses the opposite order.
        MenuSettingsBridge bridge = new GameObject("Settings").AddComponent<MenuSettingsBridge>();
        bridge._SetSat(20);
        bridge._SetHue(4);
    }

    /// <summary>Adds the listener to an object that already holds what it needs, fields set before it wakes.</summary>
    private static T On<T>(Component holder, params (string field, object value)[] fields) where T : Component
    {
        // AddComponent on an inactive GameObject defers Awake and OnEnable until it is activated.
        // This lets the reflected fields be in place before the listener first reads them.
        holder.gameObject.SetActive(false);
        T c = holder.gameObject.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        // Reactivation runs Awake and OnEnable with the fields already set.
        holder.gameObject.SetActive(true);
        return c;
    }

    /// <summary>
    /// Builds a MeshRenderer with count shader-less materials and gives only the first one the main
    /// texture. The materials are assigned as shared assets, so a test can tell whether a listener
    /// changed copies or the asset.
    /// </summary>
    private static Renderer Body(string name, int count, Texture main = null)
    {
        Renderer rendo = Make<MeshRenderer>(name);
        Material[] shared = new Material[count];
        for (int i = 0; i < count; i++) shared[i] = new Material((Shader)null);
        shared[0].mainTexture = main;
        // Reading renderer.materials later makes per-renderer instances, which is what the tests
        // compare against the captured asset.
        rendo.sharedMaterials = shared;
        return rendo;
    }

    [Fact]
    public void Materials_TakeTintShadowAndTexture_OwnCopies_StopWhenDisabled()
    {
        BootWithOverride();
        Renderer crate = Body("Crate", 2, normalTex);
        Material asset = crate.sharedMaterials[0];
        // No fields are given, so this listener's texture swap can only come from the boot
        // override. Index 0 is checked for fill, vertex outline, shadow colour and shadow value;
        // index 1 is checked only for outline.
        On<SettingColor_Material>(crate);
        // Keeps the instanced array. Every later assertion reads these same objects, so it sees
        // what the listener writes into them.
        Material[] m = crate.materials;
        Assert.Equal(Grey, m[0].GetColor("_Color"));
        Assert.Equal(Color.black, m[0].GetColor("_OutlineColorVertex"));
        Assert.Equal(Color.black, m[0].GetColor("_SColor"));
        // The shadow value is -1 in the normal scheme and 1 when inverted, as checked again after
        // SetInverted.
        Assert.Equal(-1f, m[0].GetFloat("_Shadow_HSV_V"));
        Assert.Equal(Color.black, m[1].GetColor("_OutlineColor"));
        // The asset captured before the listener was added still lacks _Color, which shows the
        // writes went to copies.
        Assert.False(asset.HasProperty("_Color"));
        Renderer sign = Body("Sign", 1);
        // Gives this listener its own normal/inverted pair instead of relying on the boot
        // override.
        On<SettingColor_MaterialTexture>(sign, ("normalInverted", new[] { normalTex, invertedTex }));
        Assert.Equal(normalTex, sign.material.mainTexture);

        ChooseTint();
        // SetInverted flips the current flag; from the non-inverted start it turns inversion on.
        GM_ConfigSystem.instance.SetInverted();
        Assert.Equal(Tint, m[0].GetColor("_Color"));
        Assert.Equal(Tint, m[0].GetColor("_OutlineColorVertex"));
        Assert.Equal(Tint, m[0].GetColor("_SColor"));
        Assert.Equal(1f, m[0].GetFloat("_Shadow_HSV_V"));
        Assert.Equal(Tint, m[1].GetColor("_OutlineColor"));
        // The crate has no pair of its own, so the inverted texture comes from the override set in
        // BootWithOverride.
        Assert.Equal(invertedTex, m[0].mainTexture);
        Assert.Equal(Tint, sign.material.GetColor("_Color"));
        Assert.Equal(invertedTex, sign.material.mainTexture);

        // From here both listeners are disabled, so switching back to normal must leave the
        // inverted values in place.
        crate.gameObject.SetActive(false);
        sign.gameObject.SetActive(false);
        GM_ConfigSystem.instance.SetSpecificInverted(false);
        Assert.Equal(invertedTex, m[0].mainTexture);
        Assert.Equal(1f, m[0].GetFloat("_Shadow_HSV_V"));
        Assert.Equal(invertedTex, sign.material.mainTexture);
    }

    [Fact]
    public void ValueSlider_GradientTakesTheHueChosenWhileGrey()
    {
        Boot();
        Image bar = Make<Image>("Bar");
        bar.material = new Material((Shader)null);
        // Value slider wired to a marker image and to the bar whose material holds the gradient
        // colours.
        Make<Language_ColorReally>("Value", ("value", GM_ConfigSystem.ConfigurationThing.Value), ("marker", Make<Image>("Marker")), ("color", bar));
        MenuSettingsBridge bridge = new GameObject("Settings").AddComponent<MenuSettingsBridge>();
        // Hue is chosen while saturation is still zero, so the visible colour is grey. The
        // gradient must still take hue 0.2 once saturation arrives.
        bridge._SetHue(4);
        bridge._SetSat(20);
        // Value is discarded. Rounding to three places absorbs float error from the RGB/HSV round
        // trip.
        Color.RGBToHSV(bar.material.GetColor("_LeftColor"), out float hue, out float saturation, out _);
        Assert.Equal((0.2f, 0.5f), ((float)System.Math.Round(hue, 3), (float)System.Math.Round(saturation, 3)));
    }

    [Fact]
    public void Outlines_LineAlwaysTinted_OnlyLineAndSeeThroughTintedWhenInverted()
    {
        Boot();
        Renderer rail = Body("Rail", 1);
        // Line tints the outline in both schemes. OnlyLine tints it only when inverted. SeeThrough
        // with matIndex 1 tints only the second material, and only when inverted.
        SettingColor_Material_Line line = On<SettingColor_Material_Line>(rail);
        Renderer fence = Body("Fence", 1);
        On<SettingColor_Material_OnlyLine>(fence);
        Renderer wall = Body("Wall", 2);
        SettingColor_SeeThrough seeThrough = On<SettingColor_SeeThrough>(wall, ("matIndex", 1));
        Assert.Equal(Grey, rail.material.GetColor("_OutlineColor"));
        Assert.Equal(Color.black, fence.material.GetColor("_OutlineColor"));

        ChooseTint();
        Assert.Equal(Tint, rail.material.GetColor("_OutlineColor"));
        Assert.Equal(Color.black, fence.material.GetColor("_OutlineColor"));
        // Before inversion the see-through outline stays black, like OnlyLine.
        Assert.Equal(Color.black, wall.materials[1].GetColor("_OutlineColor"));
        GM_ConfigSystem.instance.SetSpecificInverted(true);
        Assert.Equal(Tint, rail.material.GetColor("_OutlineColor"));
        Assert.Equal(Tint, fence.material.GetColor("_OutlineColor"));
        Assert.Equal(Tint, wall.materials[1].GetColor("_OutlineColor"));
        // Material 0 never receives an outline property, so SeeThrough writes only at matIndex.
        Assert.False(wall.materials[0].HasProperty("_OutlineColor"));

        line.enabled = false;
        seeThrough.enabled = false;
        GM_ConfigSystem.instance.SetSpecificInverted(false);
        // Hue changes after disabling. Rail and wall must keep Tint, while the still-enabled fence
        // goes back to black because inversion is off.
        GM_ConfigSystem.instance.SetHue(-4);
        Assert.Equal(Tint, rail.material.GetColor("_OutlineColor"));
        Assert.Equal(Tint, wall.materials[1].GetColor("_OutlineColor"));
        Assert.Equal(Color.black, fence.material.GetColor("_OutlineColor"));
    }

    [Fact]
    public void Texts_PlainAndNormallyBlackSwapOnInversion_OutlineOpposesFill()
    {
        Boot();
        TextMeshProUGUI plain = Make<TextMeshProUGUI>("Plain");
        // Half alpha checks that the listener replaces only RGB and keeps the text's own alpha.
        plain.color = new Color(1f, 1f, 1f, 0.5f);
        On<SettingColor_TMP_GUI>(plain);
        TextMeshProUGUI dark = Make<TextMeshProUGUI>("Dark");
        // normallyBlack reverses the schemes: black in normal, tinted when inverted.
        On<SettingColor_TMP_GUI>(dark, ("normallyBlack", true));
        TextMeshPro world = Make<TextMeshPro>("World");
        On<SettingColor_TMP_Scene>(world);
        TextMeshProUGUI outlined = Make<TextMeshProUGUI>("Outlined");
        // Captured to prove that the outlined listener gives the text its own font material.
        Material font = outlined.fontMaterial;
        On<SettingColor_TMP_GUI_Outlined>(outlined);
        Assert.NotSame(font, outlined.fontMaterial);
        Assert.Equal(new Color(Grey.r, Grey.g, Grey.b, 0.5f), plain.color);
        Assert.Equal(Color.black, dark.color);
        // Outline width 0.8 is set when the listener wakes. The outline colour is the opposite of
        // the fill, so black while the fill is grey.
        Assert.Equal(0.8f, outlined.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineWidth));
        Assert.Equal(Color.black, outlined.fontMaterial.GetColor(ShaderUtilities.ID_OutlineColor));

        ChooseTint();
        Assert.Equal(new Color(Tint.r, Tint.g, Tint.b, 0.5f), plain.color);
        Assert.Equal(Tint, world.color);
        Assert.Equal(Tint, outlined.color);
        GM_ConfigSystem.instance.SetInverted();
        // Inverted plain text turns black but keeps alpha 0.5.
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), plain.color);
        Assert.Equal(Tint, dark.color);
        Assert.Equal(Color.black, world.color);
        Assert.Equal(Color.black, outlined.color);
        // With the fill now black, the outline takes the tint.
        Assert.Equal(Tint, outlined.fontMaterial.GetColor(ShaderUtilities.ID_OutlineColor));

        // A new text puts the outline back; a disabled one is left alone.
        outlined.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, 0f);
        // Changing the text makes the enabled outlined listener restore width 0.8.
        outlined.text = "Pull";
        Assert.Equal(0.8f, outlined.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineWidth));
        outlined.gameObject.SetActive(false);
        plain.gameObject.SetActive(false);
        outlined.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, 0f);
        outlined.text = "Lever";
        // Flips back to normal. The disabled texts keep their inverted colours and outline width
        // 0, while the enabled world text returns to Tint.
        GM_ConfigSystem.instance.SetInverted();
        Assert.Equal(0f, outlined.fontMaterial.GetFloat(ShaderUtilities.ID_OutlineWidth));
        Assert.Equal(Color.black, outlined.color);
        Assert.Equal(new Color(0f, 0f, 0f, 0.5f), plain.color);
        Assert.Equal(Tint, world.color);
    }

    [Fact]
    public void CameraLightingSkybox_TakeTheTint_SkyboxTintPutBackWhenDisabled()
    {
        BootWithOverride();
        // Remembered so the test can check that disabling the skybox listener restores the asset's
        // own tint.
        Color skyTint = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        RenderSettings.skybox.SetColor("_Tint", skyTint);
        RenderSettings.skybox.SetTexture("_FrontTex", normalTex);
        Camera cam = Make<Camera>("Main");
        On<SettingColor_Camera>(cam);
        // Made without On because these listeners need no fields set before waking.
        SettingColor_SceneLighting lighting = Make<SettingColor_SceneLighting>("Lighting");
        SettingColor_Skybox sky = Make<SettingColor_Skybox>("Sky");
        Assert.Equal(Grey, cam.backgroundColor);
        Assert.Equal(Grey, RenderSettings.ambientLight);
        Assert.Equal(Grey, RenderSettings.skybox.GetColor("_Tint"));

        ChooseTint();
        GM_ConfigSystem.instance.SetInverted();
        Assert.Equal(Tint, cam.backgroundColor);
        Assert.Equal(Tint, RenderSettings.ambientLight);
        Assert.Equal(Tint, RenderSettings.skybox.GetColor("_Tint"));
        // The skybox face texture is swapped through the boot override's pair.
        Assert.Equal(invertedTex, RenderSettings.skybox.GetTexture("_FrontTex"));

        cam.gameObject.SetActive(false);
        lighting.gameObject.SetActive(false);
        sky.gameObject.SetActive(false);
        // The skybox is a shared RenderSettings asset, so its tint is put back as soon as the
        // listener is disabled. The camera and lighting keep their values.
        Assert.Equal(skyTint, RenderSettings.skybox.GetColor("_Tint"));
        GM_ConfigSystem.instance.SetHue(-4);
        Assert.Equal(Tint, cam.backgroundColor);
        Assert.Equal(Tint, RenderSettings.ambientLight);
        Assert.Equal(skyTint, RenderSettings.skybox.GetColor("_Tint"));
    }

    [Fact]
    public void Particles_FillTinted_OutlineAndTextureFollowInversionAndNormallyBlack()
    {
        BootWithOverride();
        ParticleSystem sparks = Make<ParticleSystem>("Sparks");
        Renderer sparksRendo = sparks.gameObject.AddComponent<MeshRenderer>();
        sparksRendo.sharedMaterial = new Material((Shader)null) { mainTexture = normalTex };
        On<SettingColor_ParticleSystem>(sparks);
        ParticleSystem smoke = Make<ParticleSystem>("Smoke");
        Renderer smokeRendo = smoke.gameObject.AddComponent<MeshRenderer>();
        smokeRendo.sharedMaterial = new Material((Shader)null) { mainTexture = normalTex };
        // normallyBlack reverses outline and texture: tinted outline and inverted texture in the
        // normal scheme.
        On<SettingColor_ParticleSystem>(smoke, ("normallyBlack", true));

        ChooseTint();
        Assert.Equal(Tint, sparksRendo.material.GetColor("_Color"));
        Assert.Equal(Color.black, sparksRendo.material.GetColor("_OutlineColorVertex"));
        Assert.Equal(normalTex, sparksRendo.material.mainTexture);
        Assert.Equal(Tint, smokeRendo.material.GetColor("_Color"));
        Assert.Equal(Tint, smokeRendo.material.GetColor("_OutlineColorVertex"));
        Assert.Equal(invertedTex, smokeRendo.material.mainTexture);

        // Inverting swaps both particles' outline and texture; fill stays tinted on both.
        GM_ConfigSystem.instance.SetSpecificInverted(true);
        Assert.Equal(Tint, sparksRendo.material.GetColor("_OutlineColorVertex"));
        Assert.Equal(invertedTex, sparksRendo.material.mainTexture);
        Assert.Equal(Color.black, smokeRendo.material.GetColor("_OutlineColorVertex"));
        Assert.Equal(normalTex, smokeRendo.material.mainTexture);

        sparks.gameObject.SetActive(false);
        GM_ConfigSystem.instance.SetSpecificInverted(false);
        // Sparks is disabled, so it keeps the inverted texture. Smoke still follows, and in the
        // normal scheme that is the inverted texture again.
        Assert.Equal(invertedTex, sparksRendo.material.mainTexture);
        Assert.Equal(invertedTex, smokeRendo.material.mainTexture);
    }

    [Fact]
    public void InkBrush_WhiteWhenInverted_FollowsTheSetting_StopsWhenDisabled()
    {
        Boot();
        // Inverted before the effects object exists, so its start-up must read the current flag.
        GM_ConfigSystem.instance.SetSpecificInverted(true);
        Es.InkPainter.Brush brush = new Es.InkPainter.Brush();
        Texture black = new Texture(), white = new Texture();
        InGameMasters_VisualEffects effects = Make<InGameMasters_VisualEffects>("Effects", ("brush", brush),
            ("brushes", new[] { black }), ("brushesInverted", new[] { white }));
        // One frame lets the effects object start and colour the brush.
        EngineHost.Step();
        Assert.Equal(Color.white, brush.Color);
        Es.InkPainter.InkCanvas floor = Make<Es.InkPainter.InkCanvas>("Floor");
        effects.SetOverridenCanvas(floor);
        // Each paint is recorded in floor.Paints in call order, so index 0 is this one and index 1
        // the next.
        effects.PaintInkCanvas("Canvas_A", Vector2.zero);
        // In the inverted scheme the brush texture comes from brushesInverted.
        Assert.Equal(white, floor.Paints[0].brushTexture);

        GM_ConfigSystem.instance.SetInverted();
        Assert.Equal(Color.black, brush.Color);
        effects.PaintInkCanvas("Canvas_A", Vector2.zero);
        Assert.Equal(Color.black, floor.Paints[1].color);
        Assert.Equal(black, floor.Paints[1].brushTexture);

        effects.gameObject.SetActive(false);
        // Disabled, so flipping inversion again leaves the brush black.
        GM_ConfigSystem.instance.SetInverted();
        Assert.Equal(Color.black, brush.Color);
    }

    [Fact]
    public void PhoneShare_OpensBothComposePages_WithTheEscapedLineOfTheLanguage()
    {
        Boot();
        Camera cam = Make<Camera>("Main");
        // Tagged so the share behaviour can find it as the main camera.
        cam.tag = "MainCamera";
        RectTransform canvas = Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f));
        Animator anim = Make<Animator>("Phone");
        // Each line is an index, a dollar sign, then the text. The active language picks the line.
        TextAsset tweets = new TextAsset("0$Pull it, café 5€\n1$Tira, ¿sí?");
        CellPhoneLevel_Behe phone = Make<CellPhoneLevel_Behe>("Share", ("mainCamera", cam), ("canvas", canvas),
            ("recttoMove", Ui("Bubble", canvas, Vector2.zero, new Vector2(50f, 50f))),
            ("target", new GameObject("Target").transform), ("anim", anim), ("allTweets", new[] { tweets }));
        // Fixed suffix expected on both links, used as written.
        const string end = "%0A%0A%40TheTrolleyGame%20-%20%40byDorveDex%0A%0A%23TheTrolleySolution";

        phone._SendTweet();
        // Half a second in, the send animation is playing and no link has opened yet.
        EngineHost.Run(0.5f);
        Assert.Equal("Send", anim.CurrentStateName);
        Assert.Empty(EngineHost.OpenedUrls);
        // After 1.5 s in total, both compose pages have opened in this order. Spaces are sent as +
        // and punctuation and non-ASCII characters as lowercase percent escapes of their UTF-8
        // bytes.
        EngineHost.Run(1f);
        Assert.Equal(new[]
        {
            "https://bsky.app/intent/compose?text=Pull+it%2c+caf%c3%a9+5%e2%82%ac" + end,
            "https://twitter.com/intent/tweet?text=Pull+it%2c+caf%c3%a9+5%e2%82%ac" + end
        }, EngineHost.OpenedUrls);

        EngineHost.OpenedUrls.Clear();
        // Language 1 selects the line with index 1.
        new GameObject("Settings").AddComponent<MenuSettingsBridge>()._SetLanguageDirectly(1);
        phone._SendTweet();
        EngineHost.Run(1.5f);
        Assert.Equal("https://bsky.app/intent/compose?text=Tira%2c+%c2%bfs%c3%ad%3f" + end, EngineHost.OpenedUrls[0]);
        Assert.Equal(2, EngineHost.OpenedUrls.Count);
    }
}

/*
 * Checks the visual-novel screen, the card gallery, the credits ride and the glitch stage by
 * building each UI or scene in code and driving it with clicks, mouse moves and timed runs through
 * EngineHost. The Novel and Gallery helpers store the objects they create in instance fields, so a
 * test must call the helper before it asserts on those fields. Components are wired by setting
 * their private fields by name through With and EngineHost.SetField. Results are read in two
 * places: Saved is the live in-memory data, and GM_SaveSystem.LoadSaveFile is what actually
 * reached disk. Achievements are checked through the Steamworks stats API.
 */
using System.Linq;
using System.Threading.Tasks;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;

public class NovelCardsEndingTests : World
{
    /// <summary>
    /// Sets each named field on the object and returns the same object, so a component can be
    /// created and wired inside one expression.
    /// </summary>
    private static T With<T>(T c, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        return c;
    }

    /// <summary>
    /// Only the out flag is returned; the call's own return value is ignored.
    /// </summary>
    private static bool Unlocked(string achievement)
    {
        SteamUserStats.GetAchievement(achievement, out bool got);
        return got;
    }

    /// <summary>
    /// Saved reads the in-memory data. Assertions on LoadSaveFile instead prove that a value was
    /// written to disk.
    /// </summary>
    private static PlayerSavedData Saved => GM_PlayerData.instance.savedData;
    private static string Scene => SceneManager.GetActiveScene().name;
    private static AnimationCurve Linear => AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Ui places elements by their offset from the screen centre. Img takes a screen point and
    /// subtracts ScreenCentre, so the same coordinates can later be used for clicks and mouse
    /// moves.
    /// </summary>
    private static Image Img(string name, Transform canvas, Vector2 at, Vector2 size) => Ui(name, canvas, at - ScreenCentre, size).gameObject.AddComponent<Image>();

    private static TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent, Vector2.zero, new Vector2(10f, 10f)).gameObject.AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// This trigger uses the same 10 by 10 by 2 box, but it sits on x = 0 and is placed only by its
    /// distance along the rail.
    /// </summary>
    private static T Trigger<T>(float z, params (string, object)[] fields) where T : Component
    {
        T c = Make<T>(typeof(T).Name, fields);
        c.transform.position = new Vector3(0f, 0f, z);
        c.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 2f);
        return c;
    }

    #region Visual novel
    /// <summary>
    /// These points position the art and also serve as the click targets in the tests.
    /// </summary>
    private static readonly Vector2 BoxAt = new Vector2(960f, 150f), CardAt = new Vector2(300f, 800f), SkipAt = new Vector2(1800f, 1000f);
    private static readonly Vector2[] ChoiceAt = { new Vector2(960f, 650f), new Vector2(960f, 500f) };
    private readonly Sprite room = new Sprite(), philo = new Sprite();
    private readonly Sprite[] fills = { new Sprite(), new Sprite() };
    private Image background, leftPortrait, coverer, skip;
    private TextMeshProUGUI nameText, dialogueText;
    private MTR_ChoiceButton[] choices;
    private GameObject dialogueBox, card;

    /// <summary>
    /// Nine placeholder lines come before the real lines. The same text asset fills all twelve
    /// slots, so whichever slot the processor reads gives the same script.
    /// </summary>
    private static MTR_Script Script(string name, params string[] lines)
    {
        TextAsset text = new TextAsset(string.Join("\n", Enumerable.Repeat("header", 9).Concat(lines)));
        return new MTR_Script { scriptName = name, scripts = Enumerable.Repeat(text, 12).ToArray() };
    }

    private static string Label(MTR_ChoiceButton choice) => EngineHost.GetField<TextMeshProUGUI>(choice, "theText").text;

    /// <summary>Stage MTR's screen on an overlay canvas, with its scripts and the processor that runs them.</summary>
    private void Novel()
    {
        RectTransform canvas = Ui("Novel", null, ScreenCentre, new Vector2(1920f, 1080f));
        MTR_SceneSetAndDisplay display = canvas.gameObject.AddComponent<MTR_SceneSetAndDisplay>();
        // Art places an image at a screen point. Point is a 1 by 1 image used only as a position
        // marker for the portrait slides.
        Image Art(string name, Vector2 at, float w, float h) => Img(name, canvas, at, new Vector2(w, h));
        RectTransform Point(float x, float y) => Art("Point", new Vector2(x, y), 1f, 1f).rectTransform;
        (background, leftPortrait) = (Art("Background", ScreenCentre, 1920f, 1080f), Art("Left", ScreenCentre, 300f, 600f));
        Image right = Art("Right", ScreenCentre, 300f, 600f), box = Art("Box", BoxAt, 1600f, 250f), nameBox = Art("NameBox", new Vector2(300f, 300f), 200f, 60f);
        (dialogueBox, dialogueText, nameText) = (box.gameObject, Text("Dialogue", box.transform), Text("Name", nameBox.transform));
        Image arrow = Art("Arrow", new Vector2(1700f, 80f), 30f, 30f);
        // Each button's buttonID is its index, so choice i sits at ChoiceAt[i].
        choices = ChoiceAt.Select((at, i) =>
        {
            Image image = Art("Choice" + i, at, 600f, 100f);
            return With(image.gameObject.AddComponent<MTR_ChoiceButton>(), ("buttonID", i), ("theImange", image), ("theText", Text("Label", image.transform)), ("theRect", image.rectTransform));
        }).ToArray();
        // Each toggle calls the display method it is given. Its fill sprites come from the shared
        // fills array, and the skip test expects fills[1] after a click.
        MTR_SkipButtonDes Toggle(Vector2 at, UnityAction action)
        {
            Image image = Art("Toggle", at, 100f, 60f);
            UnityEvent e = new UnityEvent();
            e.AddListener(action);
            return With(image.gameObject.AddComponent<MTR_SkipButtonDes>(), ("theButton", image), ("void_FIll", fills), ("explanation", Text("Tip", image.transform)), ("eventToTrigger", e));
        }
        MTR_SkipButtonDes fast = Toggle(SkipAt, display.Dialogue_ToggleSkip), auto = Toggle(new Vector2(1650f, 1000f), display.Dialogue_ToggleAuto);
        skip = fast.GetComponent<Image>();
        Image cardImage = Art("Card", CardAt, 200f, 280f);
        // The grab curve runs linearly from 1 down to 0.
        card = With(cardImage.gameObject.AddComponent<MTR_PhilomonCard>(), ("card", cardImage.rectTransform), ("grabCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f))).gameObject;
        // The tests read this full-screen cover's alpha: 0 once the opening fade is done, and 1
        // after the ending.
        coverer = Art("Coverer", ScreenCentre, 1920f, 1080f);
        // Each pair is an out point and an in point. The left portrait moves from x = -300 to x =
        // 400 and the right one from x = 2200 to x = 1500, and the tests expect each settled
        // portrait at its in point.
        With(display, ("leftCharacterPositions_Out_In", new[] { Point(-300f, 500f), Point(400f, 500f) }),
            ("rightCharacterPositions_Out_In", new[] { Point(2200f, 500f), Point(1500f, 500f) }), ("leftCharacter", leftPortrait), ("rightCharacter", right),
            ("dialogueBox", dialogueBox), ("nameBox", nameBox.rectTransform), ("nameBox_Left_Right_Position", new[] { nameBox.rectTransform, Point(1600f, 300f) }),
            ("nameText", nameText), ("fastButton", fast), ("autoButton", auto), ("dialogueText", dialogueText), ("choices", choices),
            ("arrow", With(arrow.gameObject.AddComponent<MTR_ArrowBlink>(), ("arrow", arrow))), ("background", background), ("coverer", coverer), ("philomonCard", card));

        Make<MTR_ScriptProcessor>("Processor", ("sceneSetAndDisplay", display), ("progress", Make<MTR_Progress>("Progress")),
            ("scriptHolder", Make<MTR_ScriptHolder>("Scripts", ("allScripts", new[]
            {
                Script("Intro", "@|\"Room\"", ":|<|\"Philo\"|Hello there", "?|\"Card\"", "?|Lazy", "@|Room", "*|Save them|#|\"Save\"|0", "*|Let them go|#|Kill|0", ":|<|Narrator|-"),
                Script("Save", ":|>|Narrator|Saved.", "?|Deontology", "!", ">>>"),
                Script("Kill", ":|>|Narrator|Lost.", "?|Utilitarian", ">>>")
            }))),
            ("getName", Make<MTR_NameLocalizator>("Names", ("characters", new[] { new MTR_NameHolder { name = "Philo", rightNames = new TextAsset("Philomon\nFilomon") } }))),
            ("assetStorage", Make<MTR_AssetStorage>("Assets", ("characters", new[] { new MTR_AssetStorage_Character { charName = "Philo", charPortrait = philo } }),
                ("stages", new[] { new MTR_AssetStorage_Stage { stageName = "Room", stageImage = room } }))),
            ("languageSetter", Make<MTR_LanguageSetter>("Language", ("allmostall", ScriptableObject.CreateInstance<TMP_FontAsset>()), ("allTexts", new[] { dialogueText, nameText }))),
            ("interactions", Make<MTR_HUDInteractions>("Hud", ("raycaster", canvas.gameObject.AddComponent<GraphicRaycaster>()), ("dialogueBox", box.rectTransform))));
    }

    [Fact]
    public void Novel_LinesFadeAndType_TheCardIsPicked_SavingThemEndsWon()
    {
        PlayStage(18);
        // Flags 1, 2, 3 and 5 are preset, and the run itself sets flags 0 and 4. The final check
        // that every flag is true, and that ACH_ROMANTIC is unlocked, therefore relies on the
        // whole path being played.
        foreach (int flag in new[] { 1, 2, 3, 5 }) Saved.otome[flag] = true;
        Novel();
        // After 2 s the cover has faded out and the first line is still being typed, so only one
        // to four characters show.
        EngineHost.Run(2f);
        Assert.Equal(0f, coverer.color.a);
        Assert.Equal((room, philo, "Philomon"), (background.sprite, leftPortrait.sprite, nameText.text));
        Assert.InRange(dialogueText.text.Length, 1, 4);
        // xUnit's StartsWith takes the expected prefix first, so this checks that the partly typed
        // text is the start of the full line.
        Assert.StartsWith(dialogueText.text, "Hello there");

        // A click in the box completes the line, the next one moves on.
        EngineHost.Click(BoxAt);
        Assert.Equal("Hello there", dialogueText.text);
        EngineHost.Run(0.5f);
        // Half a second later, the left portrait has reached its in point at (400, 500).
        Assert.Equal(new Vector3(400f, 500f, 0f), leftPortrait.rectTransform.position);
        EngineHost.Click(BoxAt);
        // The second click closes the dialogue box, leaves the card hidden and sets flag 0.
        Assert.False(dialogueBox.activeSelf || card.activeSelf);
        Assert.True(Saved.otome[0]);

        // The card shows behind the dark fade; then the choices.
        EngineHost.Run(3.5f);
        Assert.True(card.activeSelf && choices[1].GetComponent<Image>().enabled);
        Assert.Equal("Save them", Label(choices[0]));
        EngineHost.SetMousePosition(ChoiceAt[0]);
        EngineHost.Step();
        // Hovering scales a choice up to 1.05.
        Assert.Equal(1.05f, choices[0].transform.localScale.x, 3);
        // Clicking the card writes it to disk at once, which is why the check reads the save file
        // rather than Saved.
        EngineHost.Click(CardAt);
        Assert.True(GM_SaveSystem.LoadSaveFile().cardsCollected[18]);
        EngineHost.Run(0.5f);
        Assert.False(card.activeSelf);

        // Picking the first choice hides the buttons within 0.2 s, clears the name box and starts
        // typing the Save script's line.
        EngineHost.Click(ChoiceAt[0]);
        EngineHost.Run(0.2f);
        Assert.False(choices[0].GetComponent<Image>().enabled);
        Assert.Equal("", nameText.text);
        Assert.StartsWith(dialogueText.text, "Saved.");
        // The first click completes the typed line and the second moves on; by then flag 4 is set.
        EngineHost.Click(BoxAt);
        EngineHost.Click(BoxAt);
        Assert.True(Saved.otome[4]);
        // The cover fades to full within 1.6 s, and the action unlock and one point are already in
        // memory. Three seconds later the game is back at stage selection, and the check confirms
        // those results reached disk.
        EngineHost.Run(1.6f);
        Assert.Equal(1f, coverer.color.a);
        Assert.True(Saved.stageData[18].actionUnlocked);
        Assert.Equal(1, Saved.points);
        EngineHost.Run(3f);
        Assert.Equal("000_StageSelection", Scene);
        PlayerSavedData saved = GM_SaveSystem.LoadSaveFile();
        Assert.True(saved.stageData[18].actionUnlocked && saved.stageData[18].wasStagePlayedOnceAtleast);
        Assert.All(saved.otome, Assert.True);
        Assert.True(Unlocked("ACH_ROMANTIC"));
    }

    [Fact]
    public void Novel_APortraitChangedMidSlide_SlidesOutAndBackWithTheNewFace()
    {
        PlayStage(18);
        Novel();
        MTR_SceneSetAndDisplay display = Object.FindObjectOfType<MTR_SceneSetAndDisplay>();
        Image right = EngineHost.GetField<Image>(display, "rightCharacter");
        Sprite[] other = { new Sprite(), new Sprite(), new Sprite() };
        // Philo is sliding in on the left; the right one is sent away and called back mid-slide.
        EngineHost.Run(2f);
        display.SetLeftCharacter(other[0]);
        display.SetRightCharacter(other[1]);
        EngineHost.Run(0.3f);
        display.SetRightCharacter(null);
        EngineHost.Run(0.1f);
        display.SetRightCharacter(other[2]);
        EngineHost.Run(2f);
        Assert.Equal((other[0], new Vector3(400f, 500f, 0f)), (leftPortrait.sprite, leftPortrait.rectTransform.position));
        Assert.Equal((other[2], new Vector3(1500f, 500f, 0f)), (right.sprite, right.rectTransform.position));
    }

    [Fact]
    public void Novel_SkipRunsTheLinesToTheChoice_LettingThemGoEndsLost()
    {
        PlayStage(18);
        Novel();
        EngineHost.Run(2f);
        // A click on the skip toggle flips its sprite to the second fill. Within 3.5 s skipping
        // has run the lines up to the decision, so ItsOnDesition reports true and flag 0 is set.
        EngineHost.Click(SkipAt);
        Assert.Equal(fills[1], skip.sprite);
        EngineHost.Run(3.5f);
        Assert.True(MTR_ScriptProcessor.instance.ItsOnDesition());
        Assert.True(Saved.otome[0]);
        Assert.Equal("Let them go", Label(choices[1]));

        EngineHost.Click(ChoiceAt[1]);
        // Letting them go sets flag 5 but not flag 4. It records one fail, unlocks neither outcome
        // and plays the Lose sound. After the return to stage selection, no points are on disk and
        // ACH_ROMANTIC stays locked.
        EngineHost.Run(1.2f);
        Assert.True(Saved.otome[5] && !Saved.otome[4]);
        Assert.Equal(1, Saved.stageData[18].numberOfFails);
        Assert.False(Saved.stageData[18].actionUnlocked || Saved.stageData[18].inactionUnlocked);
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
        EngineHost.Run(3f);
        Assert.Equal("000_StageSelection", Scene);
        Assert.Equal(0, GM_SaveSystem.LoadSaveFile().points);
        Assert.False(Unlocked("ACH_ROMANTIC"));
    }
    #endregion

    #region Cards
    private static readonly Vector2 CloseAt = new Vector2(1800f, 1000f), HubButtonAt = new Vector2(150f, 100f);
    private readonly Sprite[] faces = { new Sprite(), new Sprite() };
    private GameObject menu, hubButton, viewer;
    private Philomon_CardButton[] buttons;
    private TextMeshProUGUI[] shown;
    private Image viewerFace;

    /// <summary>The cell of card i in the gallery's 1200x600 grid: three columns of 203x290 cells.</summary>
    private static Vector2 Cell(int i) => new Vector2(360f + i % 3 * 223f + 101.5f, 840f - i / 3 * 310f - 145f);

    /// <summary>
    /// Reads the text of the named text field on a card button.
    /// </summary>
    private static string Field(Philomon_CardButton button, string text) => EngineHost.GetField<TextMeshProUGUI>(button, text).text;

    /// <summary>
    /// The renderer sits on the spinner child, because the pickup test reads the spinner's material
    /// and later expects the spinner hidden.
    /// </summary>
    private static Philomon_InStage Pickup(int card, bool save)
    {
        GameObject go = new GameObject("Pickup");
        Transform spinner = new GameObject("Spinner").transform;
        spinner.SetParent(go.transform);
        MeshRenderer rendo = spinner.gameObject.AddComponent<MeshRenderer>();
        rendo.material = new Material((Shader)null);
        return With(go.AddComponent<Philomon_InStage>(), ("cardID", card), ("moveator", spinner), ("particles", go.AddComponent<ParticleSystem>()),
            ("whiteTexture", new Texture()), ("rendo", rendo), ("saveGameWithThisCard", save));
    }

    /// <summary>The hub's menu with the cards button, and the gallery: six cards in the grid and the viewer.</summary>
    private void Gallery()
    {
        RectTransform canvas = Ui("Gallery", null, ScreenCentre, new Vector2(1920f, 1080f));
        GraphicRaycaster raycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        Philomon_CardMenuShower shower = canvas.gameObject.AddComponent<Philomon_CardMenuShower>();
        menu = Ui("AllTheMenu", canvas, Vector2.zero, new Vector2(1920f, 1080f)).gameObject;
        RectTransform grid = Ui("Grid", menu.transform, Vector2.zero, new Vector2(1200f, 600f));
        // The 0.7 aspect ratio and the 20 spacing are what produce the 203 by 290 cells that the
        // test and Cell expect.
        With(grid.gameObject.AddComponent<PhilomonCustomGrid>(), ("aspectRatio", 0.7f), ("spacing", new Vector2(20f, 20f)));
        buttons = Enumerable.Range(0, 6).Select(i =>
        {
            Image face = Img("Card" + i, grid, ScreenCentre, new Vector2(100f, 100f));
            // Card ids start at 1, so buttons[3] shows card 4. The save's cardsCollected array
            // starts at 0: picking up card 4 sets index 3.
            return With(face.gameObject.AddComponent<Philomon_CardButton>(), ("cardID", i + 1), ("card_number", Text("Number", face.transform)),
                ("card_Portrait", Img("Portrait", face.transform, ScreenCentre, Vector2.one)), ("card_name", Text("Name", face.transform)),
                ("card_Current", Text("Current", face.transform)), ("card_Quote", Text("Quote", face.transform)), ("card", face),
                ("unlockedSpriteS", new Sprite()), ("sizeRotateThing", face.transform), ("feedbackCurve", Linear));
        }).ToArray();
        viewerFace = Img("Viewer", menu.transform, new Vector2(1740f, 500f), new Vector2(300f, 400f));
        viewer = viewerFace.gameObject;
        // The five texts hold the viewer's number, name, current, quote and the stat line, in that
        // order.
        shown = Enumerable.Range(0, 5).Select(i => Text("Text" + i, viewer.transform)).ToArray();
        // The close button sits outside the menu: the viewer starts it after hiding the menu.
        Image close = Img("Close", canvas, CloseAt, new Vector2(150f, 80f));
        Text("Label", close.transform);
        UnityEvent exit = new UnityEvent();
        exit.AddListener(shower._CardMenu_Exit);
        With(shower, ("theButton", With(close.gameObject.AddComponent<UI_Buttons>(), ("itTriggers", exit))), ("raycaster", raycaster),
            ("allTheMenu", menu), ("popUpCurve", Linear), ("cardGO", viewer.transform), ("cardFace", viewerFace), ("card_number", shown[0]),
            ("card_Portrait", Img("Portrait", viewer.transform, ScreenCentre, Vector2.one)), ("card_name", shown[1]), ("card_Current", shown[2]),
            ("card_Quote", shown[3]), ("card_AtkDef", shown[4]), ("faceAndBack", faces), ("spinSpeed", 90f));

        // The shower's enter method is hooked to the hub button. That button is shown only once
        // the player has a card, which the test checks after finishing the stage.
        hubButton = Menu("Hub", true, HubButtonAt, shower._CardMenu_Enter).transform.Find("Holder/Button").gameObject;
        hubButton.AddComponent<Philomon_TurnOffObjectIfPlayerHaveNoCards>();
    }

    [Fact]
    public void Cards_PickedUpInAStage_ShownInTheGalleryFromTheHub()
    {
        InGameMasters_LevelFlowController flow = PlayStage(0);
        Philomon_InStage pickup = Pickup(4, true);
        Transform spinner = EngineHost.GetField<Transform>(pickup, "moveator");
        EngineHost.Run(0.5f);
        // A mouse-down on the pickup saves card 4 to disk straight away. It also turns the
        // spinner's material to the white texture in black and starts the particles and the
        // I_GetCard sound; 0.2 s later the spinner is hidden.
        EngineHost.Send(pickup.gameObject, "OnMouseDown");
        Assert.True(GM_SaveSystem.LoadSaveFile().cardsCollected[3]);
        Material material = spinner.GetComponent<Renderer>().material;
        Assert.Equal(EngineHost.GetField<Texture>(pickup, "whiteTexture"), material.mainTexture);
        Assert.Equal(Color.black, material.GetColor("_Color"));
        Assert.True(pickup.GetComponent<ParticleSystem>().isPlaying && Sound_SoundPlayer.instance.GetAudioSourve("I_GetCard").isPlaying);
        EngineHost.Run(0.2f);
        Assert.False(spinner.gameObject.activeSelf);

        // The argument gun's card unlocks without a save; the stage's end saves it.
        GameObject gun = new GameObject("Gun");
        BoxCollider col = gun.AddComponent<BoxCollider>();
        MeshRenderer rendo = gun.AddComponent<MeshRenderer>();
        Texture[] textures = { new Texture(), new Texture() };
        With(gun.AddComponent<Philomon_ArgumentGunCard>(), ("cardID", 5), ("col", col), ("rendo", rendo),
            ("psystem", gun.AddComponent<ParticleSystem>()), ("normalInverted", textures), ("curve", Linear));
        EngineHost.Step();
        EngineHost.Send(gun, "OnMouseDown");
        // The gun's card is unlocked in memory and its collider turned off, but nothing reaches
        // disk until the stage ends.
        Assert.False(col.enabled || GM_SaveSystem.LoadSaveFile().cardsCollected[4]);
        Assert.True(GM_PlayerData.instance.GetIfCardIsUnlocked(5) && gun.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(textures[1], rendo.material.mainTexture);
        // The shrink runs to the curve's end, 0.025, and then the card is put away.
        EngineHost.Run(1f);
        Assert.False(gun.activeSelf);
        Assert.Equal(0.025f, rendo.material.GetFloat("_ScaleX"), 4);

        // When stage selection loads, the gallery is built there. The stage finish is what writes
        // card 5 to disk.
        EngineHost.SceneBuilder = scene => { if (scene == "000_StageSelection") Gallery(); };
        flow.FinishStageAndSaveGame();
        EngineHost.Run(1f);
        Assert.True(hubButton.activeSelf);

        ClickAt(HubButtonAt);
        Assert.Equal(GM_GameDirector.GameState.CardShow, GM_GameDirector.instance.gameState);
        EngineHost.Run(0.5f);
        Assert.Equal(Vector3.one, menu.transform.localScale);
        // The cards fill in as the gallery first shows them.
        Assert.Equal("", Field(buttons[0], "card_number"));
        Assert.False(EngineHost.GetField<Image>(buttons[0], "card_Portrait").enabled);
        Assert.Equal(("Card 4", "Quote\nAuthor", "5"), (Field(buttons[3], "card_name"), Field(buttons[3], "card_Quote"), Field(buttons[4], "card_number")));
        Assert.Equal(new Vector2(203f, 290f), ((RectTransform)buttons[4].transform).sizeDelta);
        EngineHost.SetMousePosition(Cell(3));
        EngineHost.Run(0.3f);
        Assert.True(viewer.activeSelf);
        Assert.Equal(("4", "Card 4", "0/0"), (shown[0].text, shown[1].text, shown[4].text));
        // Hovering an unlocked card fills the viewer and grows the card to 1.2.
        Assert.Equal(1.2f, buttons[3].transform.localScale.x, 3);

        // A locked card grows too but does not reach the viewer; the shown card spins after 5 s.
        EngineHost.SetMousePosition(Cell(0));
        EngineHost.Run(0.3f);
        // The previous card shrinks back to 1. The locked card grows to 1.2, but the viewer keeps
        // showing card 4.
        Assert.Equal((1f, 1.2f), (buttons[3].transform.localScale.x, (float)System.Math.Round(buttons[0].transform.localScale.x, 3)));
        Assert.Equal("Card 4", shown[1].text);
        // After 6.5 s the viewer has turned to the back face, and the name text is hidden.
        EngineHost.Run(6.5f);
        Assert.Equal(faces[1], viewerFace.sprite);
        Assert.False(shown[1].gameObject.activeSelf);

        // Closing hides the viewer at once, then hides the menu after the 0.5 s pop-down, and
        // returns the game to the StageSelect state.
        ClickAt(CloseAt);
        Assert.False(viewer.activeSelf);
        EngineHost.Run(0.5f);
        Assert.False(menu.activeSelf);
        Assert.Equal(GM_GameDirector.GameState.StageSelect, GM_GameDirector.instance.gameState);
        // The hub's button answers again: the gallery opens a second time.
        ClickAt(HubButtonAt);
        EngineHost.Run(0.5f);
        Assert.True(menu.activeSelf);
    }

    #endregion

    [Fact]
    public void Credits_RideCyclesTheWaves_BrakesAtTheEnd_ThenTheStatsLoad()
    {
        Boot();
        // With every stage's inaction outcome unlocked, the start of the credits unlocks
        // ACH_PHILOSOPHER and ACH_TRUEDEONTOLOGY but not ACH_TRUEUTILITARIANISM.
        foreach (PlayerSavedData_StageData stage in Saved.stageData) stage.inactionUnlocked = true;
        InGameMasters_LevelFlowController flow = StageScene();
        Trolley_MovementAnimation trolley = EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley");
        SplineAnimate engine = EngineHost.GetField<SplineAnimate>(trolley, "trainEngine");
        // With a 30 s duration, the elapsed-time checks near 22 and 24.2 s land late on the
        // spline.
        engine.Duration = 30f;
        Sound_SoundPlayer sound = Sounds("Loop", "Break");
        EngineHost.SetField(trolley, "sound", sound);
        BoxCollider body = Trolley(engine.gameObject);
        CameraFollow follow = CameraRig(engine.transform);
        Transform cam = EngineHost.GetField<Transform>(follow, "cameraTrans");
        Transform[] Points(params float[] zs) => zs.Select(z => { Transform t = new GameObject("Point").transform; t.position = new Vector3(0f, 0f, z); return t; }).ToArray();
        // Each wave has a reset point for the trolley and one for the camera. Index 3 of each
        // array also serves as the end position.
        Transform[] trolleyReset = Points(5f, 5f, 5f, 70f), camReset = Points(0f, 10f, 20f, 30f);
        GameObject[] waves = Enumerable.Range(0, 3).Select(i => new GameObject("Wave" + i)).ToArray();
        // Only the first wave starts active; the rides check that each later wave takes over in
        // turn.
        waves[1].SetActive(false);
        waves[2].SetActive(false);
        Make<Terminus_Manager>("Credits", ("trolley", trolley), ("rail", engine.Container), ("trolleyResetPosition", trolleyReset),
            ("camResetPosition", camReset), ("waves", waves), ("camEndPosition", camReset[3]), ("trolleyEndPosition", trolleyReset[3]));
        Make<Terminus_AchievementChecker>("Checker");
        TextMeshPro title = Make<TextMeshPro>("Title");
        Trigger<Terminus_FadeIn>(15f, ("trolleyTitle", title));
        RectTransform names = Ui("Names", null, ScreenCentre, new Vector2(1920f, 1080f));
        TextMeshProUGUI[] credits = { Text("Name0", names), Text("Name1", names) };
        Terminus_FadeText fadeText = names.gameObject.AddComponent<Terminus_FadeText>();
        // TriggerType is a private nested enum, so it is found by reflection. The triggers at z =
        // 10, 20 and 40 get its values 0, 1 and 2 through Enum.ToObject.
        System.Type kind = typeof(Terminus_Trigger).GetNestedType("TriggerType", System.Reflection.BindingFlags.NonPublic);
        foreach (var (z, type) in new[] { (10f, 0), (20f, 1), (40f, 2) }) EngineHost.SetField(Trigger<Terminus_Trigger>(z), "type", System.Enum.ToObject(kind, type));
        Trigger<Terminus_Slowner>(73f);
        Trigger<Terminus_GIveLastAchievement>(80f);
        Animator anim = new GameObject("Anim").AddComponent<Animator>();
        Make<Terminus_Human>("Onlooker", ("anim", anim)).transform.position = new Vector3(10f, 0f, 80f);
        EngineHost.Step();
        // Setting the flow to InGame and starting the trolley's order puts the game director into
        // Credits within one frame.
        flow.state = InGameMasters_LevelFlowController.InGameStates.InGame;
        trolley.GetOrderOfStageStarted();
        EngineHost.Step();
        Assert.Equal(GM_GameDirector.GameState.Credits, GM_GameDirector.instance.gameState);
        Assert.True(title.color.a == 0f && credits[1].color.a < 0.05f);
        Assert.True(Unlocked("ACH_PHILOSOPHER") && Unlocked("ACH_TRUEDEONTOLOGY") && !Unlocked("ACH_TRUEUTILITARIANISM"));

        // First wave: the camera freezes, title and names fade in, the loop fades out, and the
        // end trigger sends the trolley back on the next wave.
        Ride(13f, body);
        Assert.True(follow.pauseCamera);
        Assert.Equal((1f, 1f), (title.color.a, credits[0].color.a));
        Assert.False(fadeText.enabled || sound.GetAudioSourve("Loop").isPlaying || waves[0].activeSelf);
        Assert.True(waves[1].activeSelf);
        Assert.InRange(engine.transform.position.z, 5f, 12f);
        Assert.Equal(new Vector3(80f, 0f, 90f), cam.position);

        // Last wave: a jump to the final stretch, the brake, the last achievement.
        Ride(9f, body);
        Assert.True(waves[2].activeSelf && !waves[1].activeSelf);
        Assert.Equal(new Vector3(80f, 0f, 110f), cam.position);
        Assert.Equal(19f, cam.GetComponent<Camera>().fieldOfView);
        Assert.InRange(engine.ElapsedTime, 21f, 23f);
        Assert.True(sound.GetAudioSourve("Break").isPlaying);
        Ride(6f, body);
        // The trolley stops at about 24.2 s with its components off, the loop muted and
        // ACH_SOLUTION unlocked.
        Assert.False(trolley.enabled || sound.GetAudioSourve("Break").isPlaying);
        Assert.InRange(engine.ElapsedTime, 24.15f, 24.25f);
        Assert.Equal(0f, sound.GetAudioSourve("Loop").volume);
        Assert.True(Unlocked("ACH_SOLUTION"));
        // Two seconds later the onlooker's Turn value is between -90 and -85, and the Stats scene
        // only loads between 4 and 4.5 s after the stop.
        EngineHost.Run(2f);
        Assert.InRange(anim.GetFloat("Turn"), -90f, -85f);
        Assert.NotEqual("003_Stats", Scene);
        EngineHost.Run(2.5f);
        Assert.Equal("003_Stats", Scene);
        Assert.Equal(GM_GameDirector.GameState.TitleScreen, GM_GameDirector.instance.gameState);
    }

    [Fact]
    public void Glitch_TheTriggerFreezesTheStage_SavesIt_ThenTheGameResets()
    {
        InGameMasters_LevelFlowController flow = PlayStage(31);
        Trolley_MovementAnimation trolley = EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley");
        SplineAnimate engine = EngineHost.GetField<SplineAnimate>(trolley, "trainEngine");
        Sound_SoundPlayer trolleyPlayer = Sounds("Loop", "Glitch"), humanPlayer = Sounds("Splat", "Glitch");
        // The second clip, Glitch, is marked as looping on both players; the test expects both
        // still playing while time is frozen.
        foreach (Sound_SoundPlayer p in new[] { trolleyPlayer, humanPlayer }) EngineHost.GetField<GMAudios[]>(p, "audios")[1].isLoop = true;
        EngineHost.SetField(trolley, "sound", trolleyPlayer);
        BoxCollider body = Trolley(engine.gameObject);
        CameraFollow follow = CameraRig(engine.transform);
        // The tag lets lookups by the MainCamera tag find the rig's camera.
        EngineHost.GetField<Transform>(follow, "cameraTrans").tag = "MainCamera";

        // A tied human and the lever's HUD.
        Animator anim = new GameObject("Anim").AddComponent<Animator>();
        Human_TiedHuman human = Make<Human_TiedHuman>("Human", ("anim", anim), ("animNames", new[] { "Idle" }), ("sound", humanPlayer));
        RectTransform hud = Ui("LeverHud", null, ScreenCentre, new Vector2(1920f, 1080f)), arrow = Ui("Arrow", hud, Vector2.zero, new Vector2(50f, 50f));
        Ui("ArrowImage", arrow, Vector2.zero, new Vector2(50f, 50f)).gameObject.AddComponent<Image>();
        LeverHud_Shower leverHud = With(hud.gameObject.AddComponent<LeverHud_Shower>(), ("leverText", Text("LeverText", hud)),
            ("canvas", hud), ("recttoMove", arrow), ("target", new GameObject("LeverTarget").transform), ("arrowAnim", Linear));

        Kino.DigitalGlitch glitch = new GameObject("Glitch").AddComponent<Kino.DigitalGlitch>();
        GameObject blocker = new GameObject("Blocker"), points = new GameObject("PointCanvas");
        blocker.SetActive(false);
        // Each source gets a one-second clip of 44100 samples at 44100 Hz. Only the song loops.
        AudioSource Source(bool loop) { AudioSource s = new GameObject("Source").AddComponent<AudioSource>(); s.clip = AudioClip.Create("Clip", 44100, 1, 44100, false); s.loop = loop; return s; }
        AudioSource win = Source(false), song = Source(true);
        TTSStage_Manager manager = Make<TTSStage_Manager>("Manager", ("humans", new[] { human }), ("voices", new Humna_Voices[0]), ("trolley", trolley),
            ("leverHUD", leverHud), ("camFollow", follow), ("screenBlocker", blocker), ("pointCanvas", points), ("dGlitch", glitch),
            ("humanPlayer", humanPlayer), ("trolleyPlayer", trolleyPlayer), ("glitchWin", win), ("glitchSong", song));
        Trigger<TTSStage_Trigger>(50f, ("manager", manager));
        EngineHost.Step();
        trolley.GetOrderOfStageStarted();

        // The 5.5 s ride reaches the trigger at z = 50. That freezes time, saves the inaction
        // outcome with one point and switches the director to Credits.
        Ride(5.5f, body);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GM_GameDirector.GameState.Credits, GM_GameDirector.instance.gameState);
        PlayerSavedData saved = GM_SaveSystem.LoadSaveFile();
        Assert.True(saved.stageData[31].inactionUnlocked && saved.stageData[31].wasStagePlayedOnceAtleast);
        Assert.Equal(1, saved.points);
        Assert.False(leverHud.enabled || follow.enabled || anim.enabled || trolleyPlayer.GetAudioSourve("Loop").isPlaying);
        Assert.True(trolleyPlayer.GetAudioSourve("Glitch").isPlaying && humanPlayer.GetAudioSourve("Glitch").isPlaying && song.isPlaying);
        Assert.True(glitch.intensity == 0.5f && glitch.Frozen);
        Assert.Null(EngineHost.GetField<AudioSource>(GM_MusicMaster.instance, "source").clip);
        // The engine's z is recorded here so the next check can show the trolley does not move
        // while frozen.
        float z = engine.transform.position.z;
        // The lever, still in reach, switches the rail while time stands still.
        var (lever, _, railB) = Lever(false, engine);
        EngineHost.Step();
        // The mouse-down runs on a worker thread. Wait(5000) returns false if it has not finished
        // within five seconds, which fails the assert instead of hanging the run while the time
        // scale is 0.
        Assert.True(Task.Run(() => EngineHost.Send(lever.gameObject, "OnMouseDown")).Wait(5000));
        Assert.Equal(railB, engine.Container);

        // Stages of five real seconds each: the win jingle, a wait, the blackout, the reset.
        EngineHost.Run(5f);
        Assert.True(win.isPlaying);
        Assert.Equal(z, engine.transform.position.z);
        EngineHost.Run(5f);
        Assert.True(song.isPlaying);
        // At 14.5 s the blackout is on, the glitch and music are off, and stage 31's scene is
        // still loaded. Five seconds later, time runs again and the game has reset to the boot
        // scene's title screen.
        EngineHost.Run(4.5f);
        Assert.False(glitch.enabled || points.activeSelf || song.isPlaying || trolleyPlayer.GetAudioSourve("Glitch").isPlaying);
        Assert.True(blocker.activeSelf);
        Assert.Equal(BootScene.Stages[31], Scene);
        EngineHost.Run(5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("000_Boot", Scene);
        Assert.Equal(GM_GameDirector.GameState.TitleScreen, GM_GameDirector.instance.gameState);
    }
}

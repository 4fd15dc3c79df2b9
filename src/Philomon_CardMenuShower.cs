/*
 * Runs the card collection menu: a pop-up panel plus a large card view. _CardMenu_Enter and
 * _CardMenu_Exit switch the game state and panel state. Update then scales the panel in or out
 * along a curve, hands raycasting to the panel once it is open, and returns to stage select once
 * it has closed. SetANewCard, reached by card buttons through the static instance, fills the large
 * card and starts a hold-then-spin cycle in which the face or back shows according to the Y angle.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Philomon_CardMenuShower : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other components can use it from their Start onward; the last instance
    /// to wake holds it.
    /// </summary>
    public static Philomon_CardMenuShower instance;

    /// <summary>
    /// Idle and Showing need no per-frame work; only Enter and Exit run the scale tween.
    /// </summary>
    enum CardShowStates { Idle, Enter, Showing, Exit };
    [SerializeField] CardShowStates cardShowState;

    [SerializeField] UI_Buttons theButton;
    [Space(10)]
    [SerializeField] GraphicRaycaster raycaster;

    [Space(20)]
    [Header("--State Stuff--")]
    [Space(5)]
    [SerializeField] GameObject allTheMenu;
    [SerializeField] AnimationCurve popUpCurve;
    float popUpSpeed = 3f;
    float popUpCounter;


    [Space(10)]
    [Header("----CardContent----")]
    [Space(5)]
    [SerializeField] Transform cardGO;
    [SerializeField] Image cardFace;
    [SerializeField] TextMeshProUGUI card_number;
    [SerializeField] Image card_Portrait;
    [SerializeField] TextMeshProUGUI card_name;
    [SerializeField] TextMeshProUGUI card_Current;
    [SerializeField] TextMeshProUGUI card_Quote;
    [SerializeField] TextMeshProUGUI card_AtkDef;
    [SerializeField] Sprite[] faceAndBack;

    [Space(10)]
    [Header("----CardShow----")]
    [Space(5)]
    [SerializeField] CardStates cardState;
    /// <summary>
    /// NoCard leaves the card alone. CardFocused eases it toward normalRotation while counting down
    /// timeInShow. CardSpin turns it about Y at spinSpeed degrees per second with no end.
    /// </summary>
    enum CardStates { NoCard, CardFocused, CardSpin };
    [SerializeField] float spinSpeed;
    [SerializeField] float timeInShow = 5f;
    float counterInShow;
    Vector3 normalRotation = new Vector3(0, 0, -2);
    /// <summary>
    /// Remembers the side last shown, so labels and sprite are swapped only when the facing
    /// changes.
    /// </summary>
    bool isFacing = true;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The panel starts at zero scale so the Enter tween grows it from nothing.
        allTheMenu.transform.localScale = Vector3.zero;
        allTheMenu.SetActive(false);
        // Lets the exit button cache its label and hover sizes before it is used.
        theButton.GetComponent<I_MouseInteractuable>().StartButton();

        cardGO.transform.localEulerAngles = normalRotation;
        cardGO.gameObject.SetActive(false);

        // Languange Language Language Language Language Language Language Language Language Language
        TMP_FontAsset newLanguageFont;
        switch (GM_ConfigSystem.instance.configFile.language)
        {
            case (int)GM_ConfigSystem.Languages.Japanese:
                newLanguageFont = GM_ConfigSystem.instance.font_Japanese;
                break;
            case (int)GM_ConfigSystem.Languages.Korean:
                newLanguageFont = GM_ConfigSystem.instance.font_Korean;
                break;
            case (int)GM_ConfigSystem.Languages.Chines_Simplified:
                newLanguageFont = GM_ConfigSystem.instance.font_Chinese_Simp;
                break;
            case (int)GM_ConfigSystem.Languages.Chines_Traditional:
                newLanguageFont = GM_ConfigSystem.instance.font_chinese_Trad;
                break;
            case (int)GM_ConfigSystem.Languages.Russian:
                newLanguageFont = GM_ConfigSystem.instance.font_russian;
                break;
            default:
                newLanguageFont = card_name.font;
                break;
        }
        // The font is applied once here to the name, current and quote labels.
        card_name.font = newLanguageFont;
        card_Current.font = newLanguageFont;
        card_Quote.font = newLanguageFont;
    }


    public void SetANewCard(int cardID)
    {
        // Information Information Information Information Information Information
        PhilomonCardData newCardData = GM_PhillomonDataBase.instance.GetCardData(cardID);
        // Unlike the card button, this view also reads entry 4 for card_AtkDef, so the array needs
        // at least five entries.
        string[] texts = GM_LanguageTextFeeder.GetCardDescriptions(newCardData.information);

        // Getting Texts Getting Texts Getting Texts Getting Texts Getting Texts Getting Texts
        card_number.text = cardID.ToString();
        card_Portrait.enabled = true;
        card_Portrait.sprite = newCardData.portrait;
        card_name.text = texts[0];
        card_Current.text = texts[1];
        card_Quote.text = texts[2] + "\n" + texts[3];
        card_AtkDef.text = texts[4];

        // Restarts the hold timer, so hovering another card refocuses it even in mid-spin.
        counterInShow = timeInShow;
        cardGO.gameObject.SetActive(true);

        // FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES
        float newRot = cardGO.localEulerAngles.y % 360;
        bool newFacing = newRot <= 90 || newRot >= 270;
        if (newFacing != isFacing)
        {
            isFacing = newFacing;
        }
        // Called unconditionally so the freshly filled labels get the right visibility even when
        // the facing hasn't changed.
        FacingTheCamera(isFacing);

        // STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS STATESSSS
        cardState = CardStates.CardFocused;
    }

    /// <summary>
    /// Hides every label when showing the back. faceAndBack[0] is the face sprite and [1] the back.
    /// </summary>
    public void FacingTheCamera(bool facing)
    {
        card_number.gameObject.SetActive(facing);
        card_Portrait.gameObject.SetActive(facing);
        card_name.gameObject.SetActive(facing);
        card_Current.gameObject.SetActive(facing);
        card_Quote.gameObject.SetActive(facing);
        card_AtkDef.gameObject.SetActive(facing);

        int newFace = facing ? 0 : 1;
        cardFace.sprite = faceAndBack[newFace];
    }

    /// <summary>
    /// Opens only from stage select. The card-show state it sets is what lets card buttons react to
    /// hover.
    /// </summary>
    public void _CardMenu_Enter()
    {
        // FROM LEVEL ENTER
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect)
            return;

        // I INTERACT WITH THE BUTTON
        allTheMenu.SetActive(true);
        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.CardShow);
        cardShowState = CardShowStates.Enter;
    }

    /// <summary>
    /// Ignored unless the menu is open. The large card hides at once while the panel shrinks over
    /// the following frames.
    /// </summary>
    public void _CardMenu_Exit()
    {
        // FROM LEVEL ENTER
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.CardShow)
            return;

        cardGO.gameObject.SetActive(false);
        cardState = CardStates.NoCard;
        // I INTERACT WITH THE BUTTON
        cardShowState = CardShowStates.Exit;
    }

    void Update()
    {
        switch (cardShowState)
        {
            case CardShowStates.Enter:
                if (Scalerer(1))
                {
                    // Raycasting is handed to this panel only once the grow tween finishes.
                    GM_ControlManager.instance.SetSelfAsRaycaster(raycaster);
                    cardShowState = CardShowStates.Showing;
                }
                break;
            case CardShowStates.Exit:
                if (Scalerer(0))
                {
                    allTheMenu.SetActive(false);
                    // Stage select is restored only after the shrink completes; until then the
                    // game stays in card-show.
                    GM_ControlManager.instance.ReturnToPreviusMenu(null);
                    GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.StageSelect);
                    cardShowState = CardShowStates.Idle;
                }
                break;
        }

        switch (cardState)
        {
            case CardStates.CardFocused:
                // Covers a fraction of the remaining turn each frame (5 × deltaTime), so the
                // motion slows as it nears normalRotation.
                cardGO.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(cardGO.transform.localEulerAngles), Quaternion.Euler(normalRotation), Time.deltaTime * 5); ;

                float newRot = cardGO.localEulerAngles.y % 360;
                bool newFacing = newRot <= 90 || newRot >= 270;
                if (newFacing != isFacing)
                {
                    isFacing = newFacing;
                    FacingTheCamera(isFacing);
                }

                // WAIT WAIT WAIT WAIT WAIT WAIT
                counterInShow -= Time.deltaTime;
                // Holds for timeInShow seconds (5 by default) before the spin begins.
                if (counterInShow > 0)
                    break;

                cardState = CardStates.CardSpin;
                break;
            case CardStates.CardSpin:
                Vector3 eulerToAdd = cardGO.transform.localEulerAngles;
                // localEulerAngles reads back in the 0 to 360 range, so the facing test below sees
                // wrapped angles.
                eulerToAdd.y += spinSpeed * Time.deltaTime;
                cardGO.transform.localEulerAngles = eulerToAdd;

                // FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES FACE TEXTURES
                float newRot2 = cardGO.localEulerAngles.y % 360;
                bool newFacing2 = newRot2 <= 90 || newRot2 >= 270;
                if (newFacing2 != isFacing)
                {
                    isFacing = newFacing2;
                    FacingTheCamera(isFacing);
                }
                break;
        }
    }

    bool Scalerer(float target)
    {
        // popUpCounter walks between 0 and 1 at 3 per second, about a third of a second per open
        // or close, and the curve turns it into the panel scale. It returns true on the frame the
        // target is reached. Enter and Exit share the counter, so closing mid-open shrinks from
        // the current size.
        popUpCounter = Mathf.MoveTowards(popUpCounter, target, popUpSpeed * Time.deltaTime);
        float newVal = popUpCurve.Evaluate(popUpCounter);
        allTheMenu.transform.localScale = Vector3.one * newVal;
        return popUpCounter == target;
    }
}

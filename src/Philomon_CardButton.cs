/*
 * A card slot in the collection menu. At start it fills in the number, portrait and localized
 * texts in the configured language's font if the card is unlocked, and blanks them otherwise.
 * Hovering while the game is in the card-show state grows and tilts the slot, plays a sound and,
 * for unlocked cards, sends the ID to the large card view. Leaving eases the slot back with a
 * sound. OnPress only checks the state, and the other interface members do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Philomon_CardButton : MonoBehaviour, I_MouseInteractuable
{
    [Header("------Card ID------")]
    [Space(5)]
    [SerializeField] int cardID;
    /// <summary>
    /// True when the card is unlocked; it gates both filling the slot and the large-view preview.
    /// </summary>
    bool cardIsUnlocked;

    [Space(10)]
    [Header("----CardContent----")]
    [Space(5)]
    [SerializeField] TextMeshProUGUI card_number;
    [SerializeField] Image card_Portrait;
    [SerializeField] TextMeshProUGUI card_name;
    [SerializeField] TextMeshProUGUI card_Current;
    [SerializeField] TextMeshProUGUI card_Quote;

    [Space(10)]
    [Header("----Feedback----")]
    [Space(5)]
    [SerializeField] Image card;
    [SerializeField] Sprite unlockedSpriteS;
    [SerializeField] Transform sizeRotateThing;
    [SerializeField] AnimationCurve feedbackCurve;
    /// <summary>
    /// As the curve goes from 0 to 1, the hover animation blends the rotation from euler_A to
    /// euler_B (a 9 degree roll) and the scale from 1 to 1.2.
    /// </summary>
    Vector3 euler_A = Vector3.zero;
    Vector3 euler_B = new Vector3(0, 0, -9);
    float feedbackSpeed = 5.5f;
    float lerpTarget;
    float lerpTime;
    bool doFeedback;


    [Space(10)]
    [Header("----EVENT----")]
    [Space(5)]
    [SerializeField] UnityEvent eventToTrigger;

    void Start()
    {
        cardIsUnlocked = GetIfIsLocked();
        if (!cardIsUnlocked)
        {
            ClearAll();
            return;
        }
        
        FillCard();
    }
    void Update()
    {
        if (!doFeedback)
            return;

        // lerpTime walks toward 1 on enter or 0 on exit at 5.5 per second, so a full swing takes
        // about 0.18 s. Reversing midway continues from the current point.
        lerpTime = Mathf.MoveTowards(lerpTime, lerpTarget, feedbackSpeed * Time.deltaTime);
        float newLerp = feedbackCurve.Evaluate(lerpTime);
        sizeRotateThing.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, newLerp);
        sizeRotateThing.localRotation = Quaternion.Lerp(Quaternion.Euler(euler_A), Quaternion.Euler(euler_B), newLerp);

        // MoveTowards lands exactly on the target, so this equality reliably stops the animation.
        if (lerpTime == lerpTarget)
            doFeedback = false;
    }

    #region Functionality
    void I_MouseInteractuable.OnEnter()
    {
        // Hover is ignored outside the card-show game state, but OnExit has no such check and
        // always eases back.
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.CardShow)
            return;

        doFeedback = true;
        lerpTarget = 1;

        Sound_SoundPlayer.instance.Play("I_CardEnter");
        // Locked cards still animate and play the sound but never reach the large view.
        if (!cardIsUnlocked)
            return;

        Philomon_CardMenuShower.instance.SetANewCard(cardID);
    }
    void I_MouseInteractuable.OnExit()
    {
        doFeedback = true;
        lerpTarget = 0;

        Sound_SoundPlayer.instance.Play("I_CardExit");
    }
    void I_MouseInteractuable.OnPress()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.CardShow)
            return;
    }
    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    { }
    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    { }
    float I_MouseInteractuable.GetAlphaColor()
    { return 1; }
    void I_MouseInteractuable.SetAlphaColor(float alpha)
    { }
    void I_MouseInteractuable.StartButton()
    { }
    #endregion


    #region Feels
    /// <summary>
    /// Returns true when the card is unlocked, exactly what the wrapped player-data query reports.
    /// </summary>
    bool GetIfIsLocked()
    {
        return GM_PlayerData.instance.GetIfCardIsUnlocked(cardID);
    }

    void ClearAll()
    {
        card_number.text = "";
        card_Portrait.enabled = false;
        card_name.text = "";
        card_Current.text = "";
        card_Quote.text = "";
    }

    void FillCard()
    {
        // Languange Language Language Language Language Language Language Language Language Language
        TMP_FontAsset newLanguageFont;
        // Japanese, Korean, both Chinese variants and Russian get their own font. Any other
        // language keeps the font already on the name label.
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

        // Information Information Information Information Information Information
        PhilomonCardData newCardData = GM_PhillomonDataBase.instance.GetCardData(cardID);
        // Uses entries 0 to 3: name, current, and two quote lines joined by a newline.
        string[] texts = GM_LanguageTextFeeder.GetCardDescriptions(newCardData.information);

        // Getting Texts Getting Texts Getting Texts Getting Texts Getting Texts Getting Texts
        card.sprite = unlockedSpriteS;
        card_number.text = cardID.ToString();
        card_Portrait.enabled = true;
        card_Portrait.sprite = newCardData.portrait;
        card_name.text = texts[0];
        card_name.font = newLanguageFont;
        card_Current.text = texts[1];
        card_Current.font = newLanguageFont;
        card_Quote.text = texts[2] + "\n" + texts[3];
        card_Quote.font = newLanguageFont;
    }
    #endregion
}

/*
 * Shows a localized lever hint that follows a world object on screen, with a bobbing arrow and an
 * optional fade. Start picks a font by language and fills in the text. Update bobs the arrow along
 * an animation curve and converts the target's position into canvas coordinates. After DoAlpha is
 * called, Update also fades the text and arrow toward the requested alpha.
 */
using UnityEngine;
using TMPro;
public class LeverHud_Shower : MonoBehaviour
{

    [SerializeField] float moveAmount = 5f;
    [SerializeField] TextAsset overrideText;
    [Space(20)]
    [SerializeField] TextMeshProUGUI leverText;

    [Space(10)]
    [Header("Fonts")]
    [SerializeField] TMP_FontAsset allmostall;
    [SerializeField] TMP_FontAsset japanese;
    [SerializeField] TMP_FontAsset korean;
    [SerializeField] TMP_FontAsset chinese_s;
    [SerializeField] TMP_FontAsset chinese_t;
    [SerializeField] TMP_FontAsset russian;

    [Space(20)]
    [Header("LeverFollow")]

    [SerializeField] Camera mainCamera;
    [SerializeField] RectTransform canvas;
    [SerializeField] RectTransform recttoMove;
    [SerializeField] Transform target;

    [Space(20)]
    [Header("AniArrow")]
    [SerializeField] AnimationCurve arrowAnim;
    [SerializeField] float movSpeed;

    Vector3 startPos;
    UnityEngine.UI.Image arrowImange;

    private void Start()
    {
        // The first Image found on recttoMove or its children is the arrow; its starting local
        // position is the rest point for the bob.
        arrowImange = recttoMove.GetComponentInChildren<UnityEngine.UI.Image>();
        startPos = arrowImange.rectTransform.localPosition;
        switch (GM_ConfigSystem.instance.configFile.language)
        {
            case (int)GM_ConfigSystem.Languages.Japanese:
                leverText.font = japanese;
                break;
            case (int)GM_ConfigSystem.Languages.Korean:
                leverText.font = korean;
                break;
            case (int)GM_ConfigSystem.Languages.Chines_Simplified:
                leverText.font = chinese_s;
                break;
            case (int)GM_ConfigSystem.Languages.Chines_Traditional:
                leverText.font = chinese_t;
                break;
            default:
                leverText.font = allmostall;
                break;
        }

        leverText.text = overrideText == null ? GM_LanguageTextFeeder.GetRightLeverLanguage() : GM_LanguageTextFeeder.GetRightLeverLanguage(overrideText);
    }
    float alphaSpeed = 0.35f;
    bool doAlpha;
    float alphaTarget;
    float moveCounter;
    private void Update()
    {
        // moveCounter runs from 0 to 1 at movSpeed cycles per second and restarts at 0, so the
        // curve plays as a loop; a curve value of 0.5 with moveAmount 5 puts the arrow 2.5 units
        // below its rest point.
        moveCounter += Time.deltaTime * movSpeed;
        if (moveCounter > 1f)
        {
            moveCounter = 0f;
        }

        float moveCurve = arrowAnim.Evaluate(moveCounter);

        arrowImange.rectTransform.localPosition = startPos - Vector3.up * moveCurve * moveAmount;


        Vector3 uiPosition = Camera.main.WorldToViewportPoint(target.position);
        // Viewport coordinates run from 0 to 1; scaling by the canvas size and subtracting half
        // gives a position relative to the canvas center, so x 0.75 on a 1920-wide canvas gives
        // 480.
        Vector3 proportionalPosition = new Vector3(
            uiPosition.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            uiPosition.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f,
            0);



        recttoMove.localPosition = proportionalPosition;

        if (!doAlpha)
            return;
        float alpha = leverText.color.a;
        alpha = Mathf.MoveTowards(alpha, alphaTarget, alphaSpeed * Time.deltaTime);
        leverText.color = new Color(leverText.color.r, leverText.color.g, leverText.color.b, alpha);
        arrowImange.color = leverText.color;
        // Fading stops once the target is reached exactly; at 0.35 per second a full fade takes
        // about 2.9 seconds, and the arrow copies the text color on each step.
        doAlpha = alpha != alphaTarget;
    }
    public void DoAlpha(bool toClear)
    {
        alphaTarget = toClear ? 0 : 1;
        doAlpha = true;
    }
}

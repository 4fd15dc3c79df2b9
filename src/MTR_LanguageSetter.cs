/*
 * Applies the font for the configured language to every listed text. Japanese, Korean, both
 * Chinese variants and Russian each have their own font, and any other language index uses the
 * shared font.
 */
using TMPro;
using UnityEngine;

public class MTR_LanguageSetter : MonoBehaviour
{
    [Header("LANGUAGES")]
    [Space(10)]
    [SerializeField] private TMP_FontAsset allmostall;
    [SerializeField] private TMP_FontAsset japanese, korean, chineseSimple, chineseTraditional, russian;

    [Space(20)]
    [Header("ALL TEXTS")]
    [Space(10)]
    [SerializeField] private TextMeshProUGUI[] allTexts;

    public void SetAllCorrectLanguageFont()
    {
        TMP_FontAsset rightFont;

        // The language index is compared with GM_ConfigSystem.Languages values. Any language not listed falls
        // back to the shared font.
        switch(GM_ConfigSystem.instance.configFile.language)
        {
            default:
                rightFont = allmostall;
                break;

            case (int)GM_ConfigSystem.Languages.Japanese:
                rightFont = japanese;
                break;

            case (int)GM_ConfigSystem.Languages.Korean:
                rightFont = korean;
                break;

            case (int)GM_ConfigSystem.Languages.Chines_Simplified:
                rightFont = chineseSimple;
                break;

            case (int)GM_ConfigSystem.Languages.Chines_Traditional:
                rightFont = chineseTraditional;
                break;

            case (int)GM_ConfigSystem.Languages.Russian:
                rightFont = russian;
                break;
        }

        // Every entry in allTexts receives the same font, and texts outside the array keep the
        // font they already had.
        foreach(TextMeshProUGUI textMesh in allTexts)
        {
            textMesh.font = rightFont;
        }
    }
}

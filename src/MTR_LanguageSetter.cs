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

        // The language index is compared with Language_Types values. Any language not listed falls
        // back to the shared font.
        switch(GM_ConfigSystem.instance.configFile.language)
        {
            default:
                rightFont = allmostall;
                break;

            case (int)Language_Types.japanese:
                rightFont = japanese;
                break;

            case (int)Language_Types.korean:
                rightFont = korean;
                break;

            case (int)Language_Types.chineseSimple:
                rightFont = chineseSimple;
                break;

            case (int)Language_Types.chineseTraditional:
                rightFont = chineseTraditional;
                break;

            case (int)Language_Types.russian:
                rightFont = russian;
                break;
        }

        foreach(TextMeshProUGUI textMesh in allTexts)
        {
            textMesh.font = rightFont;
        }
    }
}

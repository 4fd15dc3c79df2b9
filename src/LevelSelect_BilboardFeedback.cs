/*
 * Drives the level-select billboard text. A single instance is published in Awake. Start clears
 * the text and picks a font by the stored language index. The show methods then write a stage
 * title or a raw string until SetStage latches the billboard, after which they are ignored.
 */
using TMPro;
using UnityEngine;

public class LevelSelect_BilboardFeedback : MonoBehaviour
{
    public static LevelSelect_BilboardFeedback instance;

    [SerializeField] private TextMeshPro stageDisplay;

    [Space(20)]
    [SerializeField] private TMP_FontAsset allmostall;
    [SerializeField] private TMP_FontAsset japanese;
    [SerializeField] private TMP_FontAsset korean;
    [SerializeField] private TMP_FontAsset chineseSimp;
    [SerializeField] private TMP_FontAsset chineseTrad;
    [SerializeField] private TMP_FontAsset russian;

    private bool stageSeted;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        stageDisplay.text = "";

        // Indices 6 to 10 each get their own font; every other index, including out-of-range ones,
        // uses the shared font.
        int _lang = GM_ConfigSystem.instance.configFile.language;

        switch (_lang)
        {
            case 6:
                stageDisplay.font = japanese;
                break;
            case 7:
                stageDisplay.font = korean;
                break;
            case 8:
                stageDisplay.font = chineseSimp;
                break;
            case 9:
                stageDisplay.font = chineseTrad;
                break;
            case 10:
                stageDisplay.font = russian;
                break;

            default:
                stageDisplay.font = allmostall;
                break;
        }
    }

    /// <summary>
    /// From here on no show call changes the text for the rest of this object's life.
    /// </summary>
    public void SetStage()
    {
        stageSeted = true;
    }

    public void ShowStageNameInBilboard(int stage)
    {
        if (stageSeted) return;

        // -80085 is treated as a clear request: the hover-exit handler passes it to blank the
        // billboard instead of looking up a title.
        if (stage == -80085)
        {
            stageDisplay.text = string.Empty;
            return;
        }

        stageDisplay.text = GM_LanguageTextFeeder.GetRightStageTitle(stage);
    }
    public void ShowStageNameManually(string name)
    {
        if (stageSeted) return;

        stageDisplay.text = name;
    }
}

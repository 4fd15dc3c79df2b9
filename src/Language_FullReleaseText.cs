/*
 * Shows a stage description read from a text asset in the current language's font, and opens the
 * serialized address when OpenWishlist is invoked.
 */
using TMPro;
using UnityEngine;

public class Language_FullReleaseText : MonoBehaviour
{
    [SerializeField] private string url = "https://store.steampowered.com/app/3219410/The_Trolley_Solution/";
    [SerializeField] private TextMeshProUGUI textShower;
    [Space(15)]
    [SerializeField] private TextAsset stageDescription;

    private void Start()
    {
        string[] lines = GM_LanguageTextFeeder.GetStageDescription(stageDescription);
        string finalLine = "";

        // Each line gets a trailing newline, so ["a","b"] becomes "a\nb\n"; an empty array leaves
        // the text empty.
        for(int i = 0; i < lines.Length; i++)
        {
            finalLine += lines[i] + "\n";
        }

        textShower.text = finalLine;
        textShower.font = GM_ConfigSystem.instance.GetRightFontForLanguage(false);
    }

    public void OpenWishlist()
    {
        Application.OpenURL(url);
    }
}

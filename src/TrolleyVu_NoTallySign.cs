/*
 * Fills a TextMeshPro label once at startup: the font comes from the config system and the text is
 * the first description read from the assigned text asset.
 */
using TMPro;
using UnityEngine;

public class TrolleyVu_NoTallySign : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro textShower;

    [SerializeField]
    private TextAsset textSource;

    private void Start()
    {
        textShower.text = string.Empty;
        textShower.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
         textShower.text = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(textSource)[0];
    }

  
}

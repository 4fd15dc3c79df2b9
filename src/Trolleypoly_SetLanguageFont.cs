/*
 * At Start, applies the configured language font to every text in alltexts; the GETALL
 * context-menu item fills that array from the scene.
 */
using TMPro;
using UnityEngine;

public class Trolleypoly_SetLanguageFont : MonoBehaviour{

    [SerializeField]
    TextMeshProUGUI[] alltexts;

    [ContextMenu("try not to break it")]
    void GETALL() {
        alltexts = FindObjectsOfType<TextMeshProUGUI>();
    }

    void Start() {

        foreach (TextMeshProUGUI item in alltexts) {
            item.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        }
    }


}

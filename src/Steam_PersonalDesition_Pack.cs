/*
 * Shows one stage's title and a yes/no result on a UI fill image.
 */
using TMPro;
using UnityEngine;

public class Steam_PersonalDesition_Pack : MonoBehaviour
{
    [SerializeField]
    private int stageID;

    [SerializeField]
    private TextMeshProUGUI stageName;

    [SerializeField]
    private UnityEngine.UI.Image filler;

    private void Awake()
    {
        stageName.text = string.Empty;
        stageName.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        stageName.text = 
            GM_LanguageTextFeeder.GetRightStageTitle(stageID);
    }

    public void SetInfo(bool didSomething)
    {
        // True sets fill origin 0 and false sets origin 1; the fill amount itself is left
        // unchanged.
        filler.fillOrigin = (didSomething == true) ? 0 : 1;
    }
}

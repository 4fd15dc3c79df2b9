/*
 * Fills a pop-up text from a TextAsset using the font for the configured language, and exposes
 * actions for UI events. A_TurnOnMenu stops the trolley, switches the game state to TitleScreen,
 * opens the pop-up and hides the enders. A_ResetStage switches back to Stage, restarts the
 * trolley, closes the pop-up and shows the enders again. A_GoToWebpage opens the store page and
 * loads stage selection.
 */
using TMPro;
using UnityEngine;

public class NeedfulPeople_MenuShower : MonoBehaviour
{
    [SerializeField] private TextAsset text;

    [Space(20)]
    [SerializeField] MenuContainer popUp;
    [SerializeField] Trolley_MovementAnimation trolley;
    [SerializeField] GameObject[] enders;

    [Space(10)]
    [SerializeField] TextMeshProUGUI popUpText;

    [Space(10)]
    [SerializeField] private TMP_FontAsset allmostall;
    [SerializeField] private TMP_FontAsset japanese;
    [SerializeField] private TMP_FontAsset korean;

    void Start()
    {
        GetLanguageFont();
        GetTextsFromFile();
    }

    private void GetLanguageFont()
    {
        TMP_FontAsset temp = null;

        // Language 6 gets the japanese font, 7 gets the korean one, and every other value gets the
        // default font.
        switch (GM_ConfigSystem.instance.configFile.language)
        {
            case 6: temp = japanese; break;
            case 7: temp = korean; break;

            default: temp = allmostall; break;
        }

        popUpText.font = temp;
    }

    private void GetTextsFromFile()
    {
        popUpText.text = "";
        string[] split = GM_LanguageTextFeeder.GetTextOfPopUpMenu(text);
        for (int i = 0; i < split.Length; i++)
        {
            // Parts are joined with one empty line between them and none before the first, so
            // parts A and B give "A\n\nB".
            if (i != 0 )
            {
                popUpText.text += "\n";
                popUpText.text += "\n";
            }

            popUpText.text += split[i];
        }

    }

    //Variables

    private string dlcPAGE = "https://store.steampowered.com/app/3550600/The_Trolley_Solution__VIP/?beta=1";

    //> > > E X T E R N A L  A C T I O N S  

    public void A_TurnOnMenu()
    {
        trolley.StopMovement();
        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.TitleScreen);

        GM_ControlManager.instance.SetSelfAsCurrentMenu(popUp);
        popUp.OnOffMenu(true);

        foreach (GameObject item in enders)
        {
            item.SetActive(false);
        }

        GM_PlayerData.instance.TurnOnOffGrayPointsDisplayer(false);
    }

    public void A_GoToWebpage()
    {
        Application.OpenURL(dlcPAGE);
        GM_SceneLoader.instance.GoToStageSelection();
    }

    public void A_ResetStage()
    {
        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.Stage);
        trolley.ResetMovement();
        popUp.OnOffMenu(false);

        CameraFollow.instance.JumpToFollowTrainAgain();

        foreach (GameObject item in enders)
        {
            item.SetActive(true);
        }
    }
}

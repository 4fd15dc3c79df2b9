/*
 * Owns the level's on-screen feedback: money readouts, the progress lamp and cog, pooled click and
 * bonus effects, the item info panel, the save icon and the win banner. Other scripts reach it
 * through the static instance set in Awake. StartSetup_Language must run before any money text is
 * formatted, because MoneyFormater reads the currency, per-second and magnitude names it loads.
 * Animated feedback runs as coroutines on this component, timed by Time.deltaTime.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Trolleypoly_Feedback : MonoBehaviour
{
    public static Trolleypoly_Feedback instance;
    string names_Currency;
    string names_PerSecond;
    private String[] allNames;
    
    [Header("=== MONEY ===")]
    [SerializeField]private TextAsset moneyNamesText;
    [SerializeField]private TextMeshProUGUI[] moneyShower;
    [SerializeField]private TextMeshProUGUI[] moneyPerSecShower;

    [Space(20)][Header("==  STATUS ===")]
    [SerializeField] private RectTransform cog;
    [SerializeField]private RectTransform lamps;
    [SerializeField]private RectTransform[] lampPositions;
    [SerializeField]private AnimationCurve fillerCurve;

    [Space(20)][Header("==  POOL ===")]
    [SerializeField]private Trolleypoly_Pool pool;

    [Space(20)][Header("= INFO MENU =")]
    [SerializeField]GameObject infoMenu;
    [SerializeField]private Image object_Image;
    [SerializeField]private TextMeshProUGUI object_Name;
    [SerializeField]private TextMeshProUGUI object_price;
    [SerializeField]private TextMeshProUGUI object_Flavour;
    [SerializeField]private TextMeshProUGUI object_Description;

    [Space(20)][Header("== SAVE ==")]
    [SerializeField]private Image saveIcon;
    [SerializeField]private AnimationCurve saveCurveAlpha;
    [SerializeField]private AnimationCurve saveCurveMove;
    float saveDuration = 2f;
    float saveCounter;
    
    [Space(20)][Header("== WON ==")]
    [SerializeField]private TextMeshProUGUI[] wonTexts;
    float wonDuration = 0.5f;
    [SerializeField]private TextAsset won;
    [SerializeField]private AnimationCurve wonCurveSize;
    float wonCounter;


    void Awake(){instance = this;}
    
#region AS ITS A FILLER FOR ALL PROGRESS BAR-LIKE FEEDBACK, I PUT BOTH THE TOTAL WIN AND PER SECOND AS A VISUAL CONFIRMATION, AS THEY ARE THE ONLY POINTS TO WIN.
        
    public void Feedback_FillerProgress(float filler)
    {
      // Moves the lamp marker between the two anchor positions, with the curve reshaping the 0..1
      // progress before interpolation.
      lamps.anchoredPosition = Vector3.Lerp(lampPositions[0].anchoredPosition, lampPositions[1].anchoredPosition, fillerCurve.Evaluate(filler));  
    }

    public void Feedback_Speed(float progress)
    {
        // Turns the cog at up to 200 degrees per second, scaled by progress, so a progress of 0
        // leaves it still.
        cog.transform.Rotate(Vector3.forward * 200 * Time.deltaTime * progress);
    }
#endregion

    public void StartSetup_Language()
    {
        names_Currency = GM_LanguageTextFeeder.GetMenuText(1, moneyNamesText);
        names_PerSecond = GM_LanguageTextFeeder.GetMenuText(2, moneyNamesText);
        // Index 0 stays empty so the array lines up with MoneyFormater's threshold indices;
        // entries 2 to 6 name millions upward, and entry 1 is never read because thousands print
        // as raw digits.
        allNames  = new string[]{ "", GM_LanguageTextFeeder.GetMenuText(3, moneyNamesText), 
            GM_LanguageTextFeeder.GetMenuText(4, moneyNamesText), GM_LanguageTextFeeder.GetMenuText(5, moneyNamesText),
            GM_LanguageTextFeeder.GetMenuText(6, moneyNamesText), GM_LanguageTextFeeder.GetMenuText(7, moneyNamesText),
            GM_LanguageTextFeeder.GetMenuText(8, moneyNamesText)};
    }

    public void Feedback_MoneyUpdate()
    {
        string currentMoney = MoneyFormater((float)Trolleypoly_PlayerData_Manager.instance.playerData.currentMoney, true, false);

        moneyShower[0].text = currentMoney;
        moneyShower[1].text = currentMoney;

    }
    public void Feedback_PerSecondUpdate()
    {
        string moneyPerSec = MoneyFormater(Trolleypoly_PlayerData_Manager.instance.playerData.moneyPerSecond, true, true);
        
        moneyPerSecShower[0].text = moneyPerSec;
        moneyPerSecShower[1].text = moneyPerSec;
    }

    public void Feedback_SpawnClicky()
    {
        pool.PoolObject("Click", pool.GetMouseCanvasPosition(Input.mousePosition));
        pool.PoolObject("Lamp", pool.GetMouseCanvasPosition(Input.mousePosition));
        Sound_SoundPlayer.instance.Play("I_Bubble");
    }

    public void Feedback_TurnOnInfoMenu_Building(string id)
    {
        infoMenu.SetActive(true);
        TrolleyPoly_Library_Buildings data = Trolleypoly_Library.instance.GetData_Buildings(id);
        Trolleypoly_PlayerData_Buildings playerData = Trolleypoly_PlayerData_Manager.instance.Check_OwnedBuilding(id);
        
        //icon.
        object_Image.sprite = data.building_Icon;
        object_Name.text = data.building_Name;
        // The shown price is the current price held in the player's building record, not the
        // library base cost.
        object_price.text = MoneyFormater(playerData.building_CurrentPrice, true, false);
        object_Flavour.text = "'" + data.building_FlavourText + "'";
        
        float perClick = data.building_UnitsPerSecond;                                                                    //add additional money
        // A multiplier of 0 means no upgrades and shows base output; otherwise the shown output
        // uses double the stored multiplier, e.g. 5 units per second with multiplier 3 displays
        // 30.
        var multiplier = playerData.building_Upgrades_Multiplayer == 0 ? 1 : playerData.building_Upgrades_Multiplayer * 2;  //show multipliers
        var totalMoney = perClick * multiplier;

        string money = MoneyFormater(totalMoney, true, true);
        object_Description.text = data.building_Produce_A + " " + money;
    }
    
    public void Feedback_TurnOnInfoMenu_Upgrade(string id)
    {
        infoMenu.SetActive(true);
        TrolleyPoly_Library_Upgrade_Building data = Trolleypoly_Library.instance.Get_Data_Upgrade_Building(id);
        //icon.
        object_Image.sprite = data.upgrade_Icon;
        object_Name.text = data.upgrade_Name;
        object_price.text =  MoneyFormater(data.upgrade_Cost, true, false);
        object_Flavour.text = "'" + data.upgrade_FlavourText + "'";
        object_Description.text = data.upgrade_Description;
    }

    public void Feedback_TurnOff_InfoMenu()
    {
        infoMenu.SetActive(false);
    }

    public void Feedback_SpawnBonusBrain(Vector2 where)
    {
        pool.PoolObject("Brain", where);
    }

    public Vector2 GetMousePos()
    {
        return pool.GetMouseCanvasPosition(Input.mousePosition);
    }
    
    public void Feedback_SaveGame()
    {
        StartCoroutine(SaveFeedback());
    }

    IEnumerator SaveFeedback()
    {
        // Restarts the timer so each save replays the full two-second animation; alpha and
        // horizontal scale both follow curves sampled at elapsed time over duration.
        saveCounter = 0;
        while (saveCounter < saveDuration)
        {
            saveCounter += Time.deltaTime;
            saveIcon.color = new Color(saveIcon.color.r, saveIcon.color.g, saveIcon.color.b, saveCurveAlpha.Evaluate(saveCounter / saveDuration));
            saveIcon.rectTransform.localScale = new Vector3( saveCurveMove.Evaluate(saveCounter / saveDuration), 1, 1);
            yield return null;
        }
    }

    public void Feedback_ShowYouWon()
    {
        
        // The first localized line of the won asset is the banner text.
        string youwon = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(won)[0];
        wonTexts[0].text = youwon;
        wonTexts[1].text = youwon;
        wonTexts[0].gameObject.SetActive(true);
        wonTexts[1].gameObject.SetActive(true);
        StartCoroutine(ShowYouWon());
    }
    IEnumerator ShowYouWon()
    {
        // Grows only the first banner text along the size curve during the half-second
        // wonDuration, counted in the field wonCounter.
        while (wonCounter < wonDuration)
        {
            wonCounter += Time.deltaTime;
            wonTexts[0].rectTransform.localScale = Vector3.one * wonCurveSize.Evaluate( wonCounter / wonDuration );
            yield return null;
        }
    }

    public string MoneyFormater(float value, bool includeCurrencyName, bool includePerSecond)
    {
        // Powers of a thousand from one up to 10^18; the index chosen here also picks the suffix
        // from allNames.
        double[] thresholds = { 1, 1_000d, 1_000_000d, 1_000_000_000d, 1_000_000_000_000d, 1_000_000_000_000_000d, 1_000_000_000_000_000_000d };

        //find the "biggest" threshold to use.
        double abs = Mathf.Abs(value);
        int index = 0;
        // Scans from the largest threshold down and keeps the first one the absolute value
        // reaches; values below 1, including zero, leave index 0.
        for (int i = thresholds.Length - 1; i >= 0; i--)
        {
            if (abs >= thresholds[i])
            {
                index = i;
                break;
            }
        }
        // Thousands are not abbreviated, so 999,999 still prints as raw digits.
        if(index == 1) index = 0;
    
        double scaled = value / thresholds[index];

        //the formatter
        string formattedMoney;
        // From a million up, the value is divided and shown with three decimals in French number
        // format, so 2,500,000 becomes 2,500 (comma as decimal mark) followed by allNames[2].
        if (index >= 2)
        {
            var customCulture = new System.Globalization.CultureInfo("fr-FR");
            string num = scaled.ToString("N3", customCulture);
            formattedMoney = string.Concat(num, " ", allNames[index]);
        }
        else
        {
            //we raw show now cause i want to show up the stuff at its max form.
            formattedMoney = Mathf.FloorToInt(value).ToString();
        }

        if (includeCurrencyName)
        {
            formattedMoney += " " +names_Currency;
        }
        
        // Suffixes are appended in a fixed order, currency name first and per-second after it,
        // each after a space.
        if (includePerSecond)
        {
            formattedMoney += " " + names_PerSecond;
        }

        return formattedMoney;
    }
}

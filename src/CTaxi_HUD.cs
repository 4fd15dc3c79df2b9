/*
 * Updates the taxi level's on-screen display: time, passenger count, throttle direction, money, a
 * mission message and the win/lose banner. Localized text comes from TextAssets through
 * GM_LanguageTextFeeder, and each message is written to a pair of text components. Money, the
 * mission message and the banner are animated with coroutines that ease values over time and, for
 * money and the banner, snap to the exact end state afterwards. Numeric displays are split into
 * one character per text field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CTaxi_HUD : MonoBehaviour
{
    public static CTaxi_HUD instance;

    /// <summary>
    /// Indices 0 and 1 receive the live time; 2 and 3 get the localized format text once in Start.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] timeDisplayers;
    /// <summary>
    /// Its first localized entry is written into the time labels.
    /// </summary>
    [SerializeField] private TextAsset timeLanguages;
    [Space(15f)]
    [SerializeField] private TextMeshProUGUI[] peopleDisplayers;
    [Space(15f)]
    [SerializeField] private Image throttle;
    /// <summary>
    /// Index 0 is the forward sprite, index 1 the backward one.
    /// </summary>
    [SerializeField] private Sprite[] throttle_F_B;
    [Space(15f)]
    [SerializeField] private TextMeshProUGUI[] moneyShowers;
    [Space(25f)]
    [SerializeField] private TextMeshProUGUI[] dilemmaShower;
    /// <summary>
    /// Index 0 is the hidden position, index 1 the shown one.
    /// </summary>
    [SerializeField] private RectTransform[] dilemmaPositions_out_In;
    /// <summary>
    /// Shared progress between the two dilemma positions, 0 hidden and 1 shown.
    /// </summary>
    private float dilemmaPos;

    [Space(30f)]
    [SerializeField] private TextAsset winLoseText;
    [SerializeField] private TextMeshProUGUI[] winLose;
    [SerializeField] private RectTransform[] winLosePos;
    /// <summary>
    /// Eases both the dilemma slide and the win/lose slide.
    /// </summary>
    [SerializeField] private AnimationCurve inOutCurve;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Only the first entry returned is used.
        string[] aviableStrings = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(timeLanguages);
        string timeFormat = aviableStrings[0];
        timeDisplayers[2].text = timeFormat;
        timeDisplayers[3].text = timeFormat;


        // Both panels start at their hidden positions so their first show slides them in.
        dilemmaShower[0].rectTransform.anchoredPosition = dilemmaPositions_out_In[0].anchoredPosition;
        winLose[0].rectTransform.anchoredPosition = winLosePos[0].anchoredPosition;
    }

    //-------------

    public void HUD_ChangeThrottle(bool forward)
    {
        // true selects sprite 0, false sprite 1.
        int id = (forward) ? 0 : 1;
        throttle.sprite = throttle_F_B[id];
    }

    public void HUD_ChangeTime(float time)
    {
        // Both live time labels get the same formatted string.
        string s = FormatTime(time);
        timeDisplayers[0].text = s;
        timeDisplayers[1].text = s;
    }

    public void HUD_Addmoney(float from, float to)
    {
        // Each call starts its own coroutine, so overlapping calls write the same labels in turn.
        StartCoroutine(MoneyUpdate(from, to));
    }

    private IEnumerator MoneyUpdate(float from, float to)
    {
        // Counts seconds toward a fixed one-second animation.
        float counter = 0;
        float duration = 1f;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            // Lerp clamps its factor, so a last step past 1 second still shows to.
            float currentMoney = Mathf.Lerp(from, to, counter / duration);
            string[] pss = FormatNumberToSixDigitArray(currentMoney);
            for (int index = 0; index < moneyShowers.Length; index++)
            {
                moneyShowers[index].text = pss[index];
            }
            yield return null;
        }
        // Writes the exact end amount, since the last loop frame can stop short of it.
        string[] p = FormatNumberToSixDigitArray(to);
        for (int index = 0; index < moneyShowers.Length; index++)
        {
            moneyShowers[index].text = p[index];
        }
    }

    public void HUD_ShowDilemmaMission(TextAsset mission)
    {
        // Only the first localized entry of the mission asset is shown.
        string[] aviableStrings = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(mission);
        string chosenString = aviableStrings[0];
        dilemmaShower[0].text = chosenString;
        dilemmaShower[1].text = chosenString;

        // Slides in from 0 to 1; HUD_HideDilemma runs the same coroutine in reverse.
        StartCoroutine(ShowHideDilema(0f, 1f));
    }

    public void HUD_HideDilemma()
    {
        StartCoroutine(ShowHideDilema(1f, 0f));
    }

    /// <summary>
    /// Runs until dilemmaPos equals target exactly, which MoveTowards guarantees at the last step.
    /// </summary>
    private IEnumerator ShowHideDilema(float start, float target)
    {
        dilemmaPos = start;
        while (dilemmaPos != target)
        {
            // At 3 units per second a full slide takes about a third of a second.
            dilemmaPos = Mathf.MoveTowards(dilemmaPos, target, 3f * Time.deltaTime);
            // Only the first dilemma text's position is animated.
            dilemmaShower[0].rectTransform.anchoredPosition = 
                Vector3.Lerp(dilemmaPositions_out_In[0].anchoredPosition, 
                dilemmaPositions_out_In[1].anchoredPosition, 
                inOutCurve.Evaluate(dilemmaPos));
            yield return null;
        }
    }

    /// <summary>
    /// Shows current and target as two digits each, one digit per field, with a dash in between.
    /// </summary>
    public void HUD_ShowPassengers(int current, int target)
    {
        // D2 pads with a leading zero, e.g. 7 becomes "07"; only the first two characters are
        // shown.
        string cS = current.ToString("D2");
        string tS = target.ToString("D2");

        peopleDisplayers[0].text = cS[0].ToString();
        peopleDisplayers[1].text = cS[1].ToString();

        // Separator field between the current and target counts.
        peopleDisplayers[2].text = "-";

        peopleDisplayers[3].text = tS[0].ToString();
        peopleDisplayers[4].text = tS[1].ToString();
    }

    public void HUD_ShowWinLose(bool won)
    {
        string[] aviableStrings = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(winLoseText);
        // Entry 0 is the win text and entry 1 the lose text.
        string chosenString = (won == true) ? aviableStrings[0] : aviableStrings[1];
        winLose[0].text = chosenString;
        winLose[1].text = chosenString;

        StartCoroutine(ShowWinLose());
    }

    private IEnumerator ShowWinLose()
    {
        float t = 0f;
        // The banner slides in over 0.35 s.
        float duration = 0.35f;
        while (t < duration)
        {
            t += Time.deltaTime;
            winLose[0].rectTransform.anchoredPosition = Vector3.Lerp(winLosePos[0].anchoredPosition, winLosePos[1].anchoredPosition, inOutCurve.Evaluate(t / duration));
            yield return null;
        }
        // Places the banner exactly at the shown position, since the last frame can evaluate the
        // curve past its end.
        winLose[0].rectTransform.anchoredPosition = winLosePos[1].anchoredPosition;
    }

    //-------------



    public string FormatTime(float timeInSeconds)
    {
        // Example: 65.5 s gives 1 minute, 5 seconds and hundredths 6550 % 100 = 50, formatted as
        // 1'05"50.
        int minutes = Mathf.FloorToInt(timeInSeconds / 60f);
        int seconds = Mathf.FloorToInt(timeInSeconds % 60f);
        // Hundredths of a second, taken as the last two digits of the time × 100.
        int mseconds = Mathf.FloorToInt((timeInSeconds * 100f) % 100f);
        return string.Format("{0}'{1:00}\"{2:00}", minutes, seconds, mseconds);
    }

    /// <summary>
    /// Returns eight single-character strings: six integer digits then two decimal digits, one per
    /// money field.
    /// </summary>
    private string[] FormatNumberToSixDigitArray(float number)
    {
        int intPart = Mathf.FloorToInt(number);
        // Two decimal digits, truncated; e.g. 1234.5 gives 50.
        int decimalPart = Mathf.FloorToInt((number - intPart) * 100);

        // Pads to six characters; only the first six are copied below, e.g. 1234.5 becomes
        // 0,0,1,2,3,4,5,0.
        string intString = intPart.ToString().PadLeft(6, '0');
        string decimalString = Mathf.Abs(decimalPart).ToString().PadLeft(2, '0');

        // moneyShowers must have at most eight fields or the update loops index past this array.
        string[] digits = new string[8];
        for (int i = 0; i < 6; i++)
            digits[i] = intString[i].ToString();

        digits[6] = decimalString[0].ToString(); // decena
        digits[7] = decimalString[1].ToString(); // unidad

        return digits;
    }




}

/*
 * Drives the in-game HUD: it fills labels from language files at start, shows score, health and
 * ammo values, loops a portrait animation whose sprite set depends on health, and pops kill texts
 * at the mouse. Kill texts come from a pool of ten instances built at start and reused in turn.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AG_HUD : MonoBehaviour
{
    [Header("---VALUES---")]

    [Space(5)]
    [SerializeField] private TextMeshProUGUI score_Value;
    [SerializeField] private TextMeshProUGUI health_Percent;
    [SerializeField] private TextMeshProUGUI ammo_Value;
    [SerializeField] private GameObject damage;

    [Space(5)]
    [SerializeField] private Image portrait;
    [SerializeField] private Sprite[] normalPortraits;
    [SerializeField] private Sprite[] damagedPortraits;
    [SerializeField] private Sprite[] dead;
    [SerializeField] private float fps = 0.05f;
    private float fpsCounter;
    [Space(10)]
    private int index;
    private Sprite[] curretnState;


    


    [Space(10)]
    [Header("--LANGUAGES--")]

    [Space(5)]
    [SerializeField] private TextAsset hud_language;

    [SerializeField] private TextMeshProUGUI floor_Text;
    [SerializeField] private TextMeshProUGUI score_Text;
    [SerializeField] private TextMeshProUGUI health_Text;
    [SerializeField] private TextMeshProUGUI ammo_Text;

    private string[] allHudTexts;

    [Space(10)]
    [Header("--KILLS--")]

    [Space(5)]
    [SerializeField] private TextAsset killTexts_Language;

    [Space(5)]
    [SerializeField] private RectTransform canvas;
    [SerializeField] private AG_KillText killTextTemplate;
    private string[] allKillTexts;
    private Queue<AG_KillText> killTexts = new Queue<AG_KillText>();




    #region METHODS
    private void Start()
    {
        allHudTexts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(hud_language);

        allKillTexts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(killTexts_Language);

        // Needs the language file to yield at least three lines, in floor, score, health order.
        floor_Text.text = allHudTexts[0];
        score_Text.text = allHudTexts[1];
        health_Text.text = allHudTexts[2];

        // With ten pooled instances, an eleventh kill text reuses the oldest and restarts it even
        // if it is still showing.
        for (int i = 0; i < 10; i++)
        {
            AG_KillText temp = Instantiate(killTextTemplate, transform);
            temp.gameObject.SetActive(false);
            killTexts.Enqueue(temp);
        }

        curretnState = normalPortraits;

    }
    private void Update()
    {
        fpsCounter -= Time.deltaTime;
        // Swaps the portrait sprite every fps seconds, twenty frames a second at the default 0.05.
        if(fpsCounter > 0f) { return; }

        index++;
        // The wrap also brings index back into range right after a shorter sprite set is swapped
        // in.
        index = index > curretnState.Length - 1 ? 0 : index;

        portrait.sprite = curretnState[index];
        fpsCounter = fps;
    }
    
    public void Update_Health_HUD(int health)
    {
        // Health of 52 or more shows normal portraits, 11 to 51 damaged ones, and 10 or less the
        // dead set.
        curretnState = health > 51 ? normalPortraits : health > 10 ? damagedPortraits : dead;
        health_Percent.text = health.ToString() + "%";
    }
    public void Damage_Feedback()
    {
        damage.SetActive(true);
    }
    public void Dead_Feedback()
    {
        health_Percent.text = "0%";
    }
    public void Update_Score_HUD(int score)
    {
        // Pads to six digits, so 1234 shows as 001234.
        score_Value.text = score.ToString("000000");
    }
    public void Update_Ammo(int ammo) 
    {
        ammo_Value.text = ammo.ToString();
    }


    public void ShowKillText()
    {
        // Dequeue then enqueue rotates the pool, so an instance comes back only after the other
        // nine.
        AG_KillText kilText = killTexts.Dequeue();
        killTexts.Enqueue(kilText);
        kilText.gameObject.SetActive(true);

        kilText.SetKillText(GetMouseCanvasPosition(), allKillTexts[Random.Range(0, allKillTexts.Length)]);
    }
    private Vector2 GetMouseCanvasPosition()
    {
        // A null camera is what a screen-space overlay canvas expects.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, Input.mousePosition, null, out Vector2 pos);
        return pos;
    }

    #endregion
}

/*
 * Copies the player's stored statistics, which GM_PlayerData already returns as strings, into four
 * UI text fields once at Start. It also shows or hides one extra object based on a boolean flag
 * from the same player data.
 */
using UnityEngine;
using TMPro;

public class Credits_PlayerStatsShower : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI gameTimeShower;
    [SerializeField] private TextMeshProUGUI casualtiesShower;
    [SerializeField] private TextMeshProUGUI stageBeatenShower;
    [SerializeField] private TextMeshProUGUI cardsCollectedShower;
    [SerializeField] private GameObject babyKillerShower;

    void Start()
    {
        GetTheData_ShowTHeData();
    }

    private void GetTheData_ShowTHeData()
    {
        gameTimeShower.text = GM_PlayerData.instance.Stats_GetGameTime();
        casualtiesShower.text = GM_PlayerData.instance.Stats_GetCasuaties();
        stageBeatenShower.text = GM_PlayerData.instance.Stats_GetBeatenStages();
        cardsCollectedShower.text = GM_PlayerData.instance.Stats_GetCardsCollected();

            // The object is active only while the flag is true, so it needs no separate toggling
            // elsewhere.
            babyKillerShower.SetActive(GM_PlayerData.instance.States_GetIfKilledDaBaby());
    }
}

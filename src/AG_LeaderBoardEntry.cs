/*
 * Holds the three text fields of one leaderboard row for the manager to fill.
 */
using TMPro;
using UnityEngine;

public class AG_LeaderBoardEntry : MonoBehaviour
{
    public TextMeshProUGUI rank;
    public TextMeshProUGUI playersName;
    public TextMeshProUGUI score;
}

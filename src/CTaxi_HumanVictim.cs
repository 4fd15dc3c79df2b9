/*
 * Target of a mission: when a collider tagged Trolley enters its trigger it reports the mission as
 * won to the stage manager, and DeactivateBody later switches off its collider, tied-human and
 * voice scripts and its visible body.
 */
using UnityEngine;

public class CTaxi_HumanVictim : MonoBehaviour
{
    public string missionID = "";

    [SerializeField] private Collider humanCol;
    [SerializeField] Human_TiedHuman tiedHuman;
    [SerializeField] Humna_Voices humanVoices;
    [SerializeField] GameObject human_Body;

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley") return;
        CTaxi_StageManager.instance.Victim_MissionAcomplished();
    }

    public void DeactivateBody()
    {
        humanCol.enabled = false;
        tiedHuman.enabled = false;

        humanVoices.StopVoice();
        humanVoices.enabled = false;

        human_Body.SetActive(false);
    }
}

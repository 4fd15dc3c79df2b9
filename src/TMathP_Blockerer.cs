/*
 * Shows a blocking object only while the game is paused. It registers with the pause manager on
 * enable, leaves its list on disable, and starts hidden.
 */
using UnityEngine;

public class TMathP_Blockerer : MonoBehaviour, GM_Pauser_Actions
{
    [SerializeField] GameObject ilBlockerino;

    private void Start()
    {
        ilBlockerino.SetActive(false);
    }

    void GM_Pauser_Actions.Game_Paused()
    {
        ilBlockerino.SetActive(true);
    }

    void GM_Pauser_Actions.Game_Un_Pause()
    {
        ilBlockerino.SetActive(false);
    }

    private void OnEnable()
    {
        GM_PauseR.instance.PauseActions_EnterList(this);
    }

    private void OnDisable()
    {
        GM_PauseR.instance.PauseActions_ExitList(this);
    }
}

/*
 * On Start, shows the DLC lever when player data reports the DLC and the market object otherwise,
 * so exactly one of the two is active. It needs a NeedfulPeople_DLCDetector on the same
 * GameObject.
 */
using UnityEngine;

public class NeedfulPeople_DLCLeverManager : MonoBehaviour
{
    [SerializeField] private GameObject dlcLever;
    [SerializeField] private GameObject dlcMarket;

    private NeedfulPeople_DLCDetector detector;

    void Start()
    {
        detector = GetComponent<NeedfulPeople_DLCDetector>();
        bool doPlayyerHaveDLC = detector.CheckDLCStatus();

        dlcLever.SetActive(doPlayyerHaveDLC);
        dlcMarket.SetActive(!doPlayyerHaveDLC);
    }
}

/*
 * A two-sprite toggle button that fires a configured event on each toggle, and only while the
 * level is InGame. While the pointer is over it, it shows an explanation text and plays a link
 * sound on entering.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MTR_SkipButtonDes : MonoBehaviour, I_MTSR_MouseInteractions
{
    private bool isFilled;
    [SerializeField] private Image theButton;
    [SerializeField] private Sprite[] void_FIll;

    [SerializeField] private TextMeshProUGUI explanation;

    [Space(10)]
    [SerializeField] private UnityEvent eventToTrigger;

    void Start()
    {
        explanation.gameObject.SetActive(false);
    }

    public void Toggle()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        isFilled = !isFilled;
        // Index 1 of void_FIll is the filled sprite and index 0 the empty one, so the array needs
        // at least two entries.
        theButton.sprite = isFilled ? void_FIll[1] : void_FIll[0];

        eventToTrigger.Invoke();
    }

    /// <summary>
    /// Resets the look to empty without invoking eventToTrigger.
    /// </summary>
    public void DeActivateButton()
    {
        isFilled = false;
        theButton.sprite = void_FIll[0];
    }

    //Extern members 
    void I_MTSR_MouseInteractions.OnPress()
    {
        Toggle();
    }

    void I_MTSR_MouseInteractions.OnEnter()
    {
        explanation.gameObject.SetActive(true);
        Sound_SoundPlayer.instance.Play("I_Link");
    }

    void I_MTSR_MouseInteractions.OnExit()
    {
        explanation.gameObject.SetActive(false);
    }
}

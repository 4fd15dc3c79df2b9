/*
 * Registers with the config system's colour list while enabled. On each colour change it turns its
 * Mask off for one frame and back on, and does nothing when no Mask was found on the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_MaskOnOffer : MonoBehaviour, I_ColorSet
{
    Mask theMASK;
    private void Start()
    {
        theMASK = GetComponent<Mask>();
    }
    void I_ColorSet.SetColor(Color color)
    {
        if(theMASK == null)
        {
            return;
        }
        StartCoroutine(BlinkMask());
    }

    System.Collections.IEnumerator BlinkMask()
    {
        theMASK.enabled = false;
        yield return new WaitForEndOfFrame();
        theMASK.enabled = true;
    }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}

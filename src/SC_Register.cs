/*
 * A checkout register that takes groceries from the cart when the trolley enters, up to
 * fill_Needed, with the stage manager deciding how many move. Each change plays a scale-up on a
 * curve and updates the HUD; reaching full grants extra time once and locks the register.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SC_Register : MonoBehaviour
{
    /// <summary>
    /// Once set, later entries only play the trolley sound.
    /// </summary>
    [SerializeField] private bool wasFilled;

    [Space(20)]
    [SerializeField] private int registerID;
    [SerializeField] private int fill_CurrentLevel;
    [Space(20)]
    [SerializeField] private int fill_Needed = 6;

    [Space(10)]
    [SerializeField] private Transform register;
    [SerializeField] private AnimationCurve scaleCurve;
    private float duration = 0.8f;

    private float counter;

    [SerializeField] private SC_RegisterHUD hud;


    [Space(10)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    

    private IEnumerator Grow()
    {
        counter = 0f;



        while (counter < duration)
        {
            counter += Time.deltaTime;

            // On the last frame counter / duration can pass 1, so the curve is read slightly past
            // its end before the final snap.
            float p = scaleCurve.Evaluate(counter / duration);

            register.localScale = Vector3.one * p;



            yield return null;
        }



        // Ends at exactly unit scale whatever the curve's last value.
        register.localScale = Vector3.one;  
    }

    private void Start()
    {
        hud.SetFill(fill_CurrentLevel, fill_Needed);
    }

    private void Update()
    {
        // Keeps the HUD two units above the register each frame.
        hud.Follow(transform.position + Vector3.up * 2f);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley")
            return;

        soundPlayer.Play("Trolley");

        if (wasFilled)
            return;

        int lastfill = fill_CurrentLevel;
        // Returns the new fill level; an unchanged value means nothing was taken.
        fill_CurrentLevel = SC_StageManager.instance.CartGroceries_Remove(fill_CurrentLevel, fill_Needed);
        if (lastfill == fill_CurrentLevel) //no change.
            return;

        StartCoroutine(Grow());


        hud.SetFill(fill_CurrentLevel, fill_Needed);

        // Full needs an exact match; the bell then the purchase sound play on that entry.
        if (fill_CurrentLevel == fill_Needed)
        {
            wasFilled = true;

            SC_StageManager.instance.GiveExtraTime(registerID);
            hud.ExtraTimeFeedback();

            soundPlayer.Play("Bell");
        }

        soundPlayer.Play("Purchase");
    }
}

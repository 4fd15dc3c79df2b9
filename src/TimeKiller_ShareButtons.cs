/*
 * Toggle button that swaps between an unpressed and a pressed sprite on each press and plays a
 * short scale pulse when it turns on. All its other mouse-interaction members do nothing, and
 * GetAlphaColor returns 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeKiller_ShareButtons : MonoBehaviour, I_MouseInteractuable
{
    [SerializeField] private Image _image;
    
    [SerializeField] private Sprite[] unpressed_pressed;
    private bool pressed = false;

    private float duration = .12f;
    [Space(5)] 
    private float counter;
    [SerializeField] private AnimationCurve aniCurve;
    
    #region MOUSE INTERACTUABLE METHODS
    void I_MouseInteractuable.StartButton()
    {
        
    }

    void I_MouseInteractuable.OnEnter()
    {
        
    }

    void I_MouseInteractuable.OnExit()
    {
        
    }

    void I_MouseInteractuable.OnPress()
    {
        pressed = !pressed;
        // Index 1 of the sprite array is the pressed look and index 0 the unpressed one, so the
        // array needs at least two entries.
        _image.sprite = pressed ? unpressed_pressed[1] : unpressed_pressed[0];

        if (pressed == false) return;
        counter = 0;
        // Turning the button off only swaps the sprite; the pulse runs only when it switches on.
        StartCoroutine(ButtonFeedback());
    }

    IEnumerator ButtonFeedback()
    {
        while (counter < duration)
        {
            counter += Time.deltaTime;

            // The curve is sampled from 0 to 1 as time passes, so it scales the image over 0.12 s.
            var size = aniCurve.Evaluate(counter / duration);
            _image.transform.localScale = Vector3.one * size;
            yield return null;
        }
        
        // Restores normal scale after the last sample.
        _image.transform.localScale = Vector3.one;
        
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
       
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
      
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
       
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0;
    }

    #endregion
}

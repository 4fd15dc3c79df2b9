/*
 * Animates a collectible coin that bobs and spins until a collider tagged "Human" touches it, then
 * reports it to TPS_GlobalController, turns it black and shrinks it out of view. The grabbed flag
 * stops the bobbing and blocks a second pickup. ResetElement restores the colour captured in
 * Start, the scale and the visibility, and clears the flag so the coin can be collected again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPS_CoinItem : MonoBehaviour, TPS_I_ObjectResets
{
    // Floating Stuff
    [SerializeField] private float floatAmplitude = 0.5f;
    [SerializeField] private float floatFrequency = 1f;
    [SerializeField] private Vector3 rotationSpeed = new Vector3(0f, 20f, 0f);
    private Vector3 startPosition;

    [SerializeField] private Transform moveator;

    // Color Stuff
    [Space(10)]
    [SerializeField] private Renderer rendo;
    private string colorName = "_Color";
    [SerializeField] private ParticleSystem particle;

    private Color ogColor;

    private bool grabbed;

    // Feedback
    [SerializeField] private AnimationCurve feedbackcurve;
    private float duration = 0.1f;
    private float aniCounter;

    private void Start()
    {
        startPosition = moveator.localPosition;
        ogColor = rendo.material.GetColor(colorName);
    }

    void Update()
    {
        if (grabbed)
        {
            return;
        }

        // Height swings floatAmplitude either side of the start height; with frequency 1 one cycle
        // takes about 6.28 s (2π / frequency).
        float newY = startPosition.y + Mathf.Sin(Time.time * floatFrequency) * floatAmplitude;
        Vector3 newPosition = new Vector3(startPosition.x, newY, startPosition.z);

        moveator.localPosition = newPosition;

        moveator.Rotate(rotationSpeed * Time.deltaTime);
    }

    private IEnumerator ScaleFeedback()
    {
        aniCounter = 0;

        while (aniCounter < duration)
        {
            aniCounter += Time.deltaTime;
            moveator.localScale = Vector3.one * feedbackcurve.Evaluate(aniCounter / duration);

            yield return null;
        }

        // The coin ends at zero scale and hidden, whatever the curve's last value was.
        moveator.localScale = Vector3.zero;
        moveator.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (grabbed)
        {
            return;
        }

        if(other.transform.tag != "Human")
        {
            return;
        }


        TPS_GlobalController.instance.AddCoin();

        grabbed = true;
        moveator.localEulerAngles = Vector3.zero;
        rendo.material.SetColor(colorName, Color.black);

        // Copies moveator's local position to the particle system so the burst plays at the coin's
        // current bobbed height.
        particle.transform.localPosition = moveator.transform.localPosition;
        particle.Play();

        StartCoroutine(ScaleFeedback());
    }

    void TPS_I_ObjectResets.ResetElement()
    {
        rendo.material.SetColor(colorName, ogColor);
        moveator.localScale = Vector3.one;
        moveator.gameObject.SetActive(true);
        grabbed = false;
    }
}

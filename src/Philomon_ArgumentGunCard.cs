/*
 * A clickable card in the scene that hides itself at start if already unlocked. A click unlocks
 * it, disables the collider against repeat clicks, swaps in a texture chosen by the inverted
 * setting, and plays particles and a sound. Update then animates the shader scale for 0.25 seconds
 * and deactivates the object.
 */
using UnityEngine;

public class Philomon_ArgumentGunCard : MonoBehaviour
{
    [SerializeField] int cardID;
    [Space(5)]
    [SerializeField] BoxCollider col;
    [SerializeField] Renderer rendo;
    [SerializeField] ParticleSystem psystem;
    [SerializeField] Texture[] normalInverted;
    [SerializeField] AnimationCurve curve;

    bool feedback;
    float counter;
    float duration = 0.25f;

    void Start()
    {
        if (GM_PlayerData.instance.GetIfCardIsUnlocked(cardID))
        {
            gameObject.SetActive(false);
        }
    }
    private void OnMouseDown()
    {
        col.enabled = false;
        GM_PlayerData.instance.SetCardAsUnlocked(cardID);
        
        feedback = true;
        rendo.material.mainTexture = GM_ConfigSystem.instance.GetIfInverted() ? normalInverted[0] : normalInverted[1];

        psystem.Play();

        Sound_SoundPlayer.instance.Play("I_GetCard");
    }

    void Update()
    {
        if (!feedback)
            return;

        counter += Time.deltaTime;
        // Clamping to duration lets the exact equality test below end the animation on the final
        // frame.
        counter = counter > duration ? duration : counter;

        // Curve output 0 maps to scale -2 and output 1 to 0.025, so the curve's shape sets how the
        // card pops.
        float lerVal = Mathf.Lerp(-2, 0.025f, curve.Evaluate(counter / duration));
        rendo.material.SetFloat("_ScaleY", lerVal);
        rendo.material.SetFloat("_ScaleX", lerVal);

        if (counter == duration)
        {
            gameObject.SetActive(false);
        }
    }
}

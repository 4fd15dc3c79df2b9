/*
 * A collectible card floating in a stage that hides itself at start if already unlocked. Otherwise
 * it bobs on a sine wave around its starting height and spins. The first click unlocks the card,
 * also saving the game when saveGameWithThisCard is set. It then turns the card white and tints it
 * black, or the config colour when inverted, plays particles and a sound, and hides the moving
 * part 0.15 s later.
 */
using UnityEngine;

public class Philomon_InStage : MonoBehaviour
{
    [SerializeField] int cardID;

    [Space(15)]
    [SerializeField] private Transform moveator;
    [SerializeField] private Vector3 startPosition;
    [SerializeField] private float floatAmplitude = 0.5f;
    [SerializeField] private float floatFrequency = 1f;
    [SerializeField] private Vector3 rotationSpeed = new Vector3(0, 20, 0);

    [Space(15)]
    [SerializeField] ParticleSystem particles;
    [SerializeField] Texture whiteTexture;
    [SerializeField] Renderer rendo;

    [Space(20)]
    [SerializeField] bool saveGameWithThisCard;

    bool wasGrabed;
    void Start()
    {
        if (GM_PlayerData.instance.GetIfCardIsUnlocked(cardID))
        {
            gameObject.SetActive(false);
        }

        // Only Y is read from the scene. X and Z come from the serialized startPosition, which
        // Update writes back every frame.
        startPosition.y = moveator.localPosition.y;
    }
    void Update()
    {
        if (wasGrabed)
            return;

        // Example: amplitude 0.5 and frequency 1 swing the height 0.5 above and below the start,
        // one cycle every 2π ≈ 6.3 s.
        float newHeight = startPosition.y + Mathf.Sin(Time.time * floatFrequency) * floatAmplitude;
        Vector3 newPos = new Vector3(startPosition.x, newHeight, startPosition.z);
        moveator.localPosition = newPos;

        moveator.Rotate(rotationSpeed * Time.deltaTime);
    }

    private void OnMouseDown()
    {
        if (wasGrabed)
            return;

        wasGrabed = true;
        if (saveGameWithThisCard)
            GM_PlayerData.instance.SetCardAndSave(cardID);
        else
            GM_PlayerData.instance.SetCardAsUnlocked(cardID);

        rendo.material.mainTexture = whiteTexture;
        rendo.material.SetColor("_Color", GM_ConfigSystem.instance.GetIfInverted() ? GM_ConfigSystem.instance.GetColor() : Color.black);

        particles.Play();
        // Invoke finds TurnOfCard by its name string, so renaming that method silently breaks the
        // delayed hide.
        Invoke("TurnOfCard", 0.15f);

        Sound_SoundPlayer.instance.Play("I_GetCard");
    }

    void TurnOfCard()
    {
        moveator.gameObject.SetActive(false);
    }
}

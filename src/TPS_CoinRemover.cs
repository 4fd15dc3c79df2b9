/*
 * Knocks an obstacle away when a "Human" or "Trolley" collider enters its trigger, and costs coins
 * only on a Human hit. A Trolley hit counts only within 40 units of the player, measured with x
 * ignored, and multiplies every random force by 5. ResetElement clears the body's motion and
 * restores the local pose recorded in Start.
 */
using UnityEngine;

public class TPS_CoinRemover : MonoBehaviour, TPS_I_ObjectResets
{
    private bool wasHit;

    [SerializeField] private Vector2 randomUpwardForce;
    [SerializeField] private Vector2 randomSidesForce;

    [SerializeField] private Rigidbody rb3d;

    private Vector3 startPosition;
    private Quaternion startRotation;

    [SerializeField] private ParticleSystem pSystem;

    [Space(10)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;

    private void Start()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    void OnTriggerEnter(Collider other)
    {
        if (wasHit)
        {
            return;
        }

        if (other.transform.tag == "Human" || other.transform.tag == "Trolley")
        {
            if(other.transform.tag == "Trolley" && TPS_GlobalController.instance.GetDistanceFromPlayer(transform.position) > 40f)
            {
                return;
            }

            // Example: with randomUpwardForce (2, 4), a player hit gives an upward velocity change
            // of 2 to 4, a trolley hit 10 to 20.
            float multiplier = other.transform.tag == "Trolley" ? 5 : 1;

            wasHit = true;

            float upForce = Random.Range(randomUpwardForce.x, randomUpwardForce.y) * multiplier;
            float sideForce = Random.Range(randomSidesForce.x, randomSidesForce.y) * multiplier;
            float upwardForce = Random.Range(randomSidesForce.x, randomSidesForce.y) * multiplier;

            Vector3 randomTorque = Random.onUnitSphere;

            rb3d.AddForce((transform.up * upForce) + (transform.forward * sideForce) + (transform.right * upwardForce), ForceMode.VelocityChange);
            // The spin axis is random and its speed equals the upward force.
            rb3d.angularVelocity = randomTorque * upForce;

            pSystem.Play();

            soundPlayer.Play("Plastic");

            // Only a Human hit goes on to the coin loss; TPS_GlobalController may still ignore it
            // while the player blinks.
            if(other.transform.tag != "Human")
            {
                return;
            }

            TPS_GlobalController.instance.RemoveCoins();
            soundPlayer.Play("Hit");
        }
    }

    void TPS_I_ObjectResets.ResetElement()
    {
        rb3d.velocity = Vector3.zero;
        rb3d.angularVelocity = Vector3.zero;

        transform.localPosition = startPosition;
        transform.localRotation = startRotation;

        wasHit = false;
    }
}

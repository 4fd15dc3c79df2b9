/*
 * A breakable box that the trolley smashes: a collider tagged Trolley makes it shake the camera
 * and disable its assigned collider and intact mesh. It then activates its pieces, blasts them
 * apart from crashOrigin and plays the box and hit sounds. Only when misteryBoxHasPersonInside is
 * set does it also play the splat sound and blood effects and add one to the kill count.
 */
using UnityEngine;

public class Mistery_MisteryBox : MonoBehaviour
{
    [SerializeField] public bool misteryBoxHasPersonInside;

    [Space(20)]
    [SerializeField] private Transform crashOrigin;
    [SerializeField] private Collider collision;
    [SerializeField] private GameObject fullCube;
    [SerializeField] private Rigidbody[] pieces;
    [SerializeField] private ParticleSystem bloodSplat;
    [SerializeField] private BloodDrop_Launcher bloodEffect;

    [Space(10)]
    [SerializeField] private Sound_SoundPlayer sound;

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley") return;

        CameraFollow.instance.DoShakeCamera();
        collision.enabled = false;
        fullCube.gameObject.SetActive(false);
        foreach (Rigidbody rb in pieces)
        {
            rb.gameObject.SetActive(true);
            rb.AddExplosionForce(100f, crashOrigin.position, 9.0f, 1.1f);
        }


        sound.Play("Box");
        sound.Play("Hit");

        if (!misteryBoxHasPersonInside) return;

        sound.Play("Splat");

        bloodSplat.Play();
        bloodEffect.SpawnBlood();
        GM_PlayerData.instance.AddToKillCount();
    }
}

/*
 * A cat that, once told to run, is placed at a point, faced in one of four diagonal headings at
 * random, and from then on moves straight forward at speed units per second.
 */
using UnityEngine;

public class CatInTheShell_Cat : MonoBehaviour
{
    [SerializeField] private Animator anim;
    private bool doRun;
    private float[] rotations = new float[] { 45, 135, 225, 315 };
    [SerializeField] private float speed = 8f;
    [SerializeField] private Sound_SoundPlayer sound_player;

    private void Update()
    {
        if (doRun)
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }

    public void SetRunAway(Vector3 position)
    {
        transform.position = position;
        // Random.Range with integers excludes the upper bound, so any of the four headings can be
        // picked.
        float rotY = rotations[Random.Range(0, rotations.Length)];
        transform.rotation = Quaternion.Euler(0, rotY, 0);

        sound_player.Play("Cry");
        anim.Play("Run");
        doRun = true;
    }

}

/*
 * A shelf that wobbles and plays hit sounds on each trolley entry. The first time the stage
 * manager confirms groceries were given, it swaps to the empty mesh and stays empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SC_Shelf : MonoBehaviour
{
    private bool shelfEmpty;

    [SerializeField] private Transform shelf;
    /// <summary>
    /// Z rotations of -5 and +5 degrees that the shake swings between.
    /// </summary>
    private Vector3 leftShake = new Vector3(0f, 0f, -5f);
    private Vector3 rightShake = new Vector3(0f, 0f, 5f);
    private float duration = 1f;

    [SerializeField] private AnimationCurve shakeCurve;

    [SerializeField] private MeshFilter mFilter;
    [SerializeField] private Mesh newMesh;

    private float counter;




    [Space(10)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;



    private IEnumerator Shake()
    {
        counter = 0f;



        while (counter < duration)
        {
            counter += Time.deltaTime;

            float p = shakeCurve.Evaluate(counter / duration);



            // Curve 0 gives -5, 1 gives +5 and 0.5 gives 0 degrees.
            shelf.localEulerAngles = Vector3.Lerp(leftShake, rightShake, p);




            yield return null;
        }



        shelf.localEulerAngles = new Vector3(0, 0, 0);
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley")
            return;

        // Each entry starts a new shake; running ones share counter, so a new entry restarts the
        // timing for all.
        StartCoroutine(Shake());

        soundPlayer.Play("Hit");
        soundPlayer.Play("Cart");


        if (shelfEmpty)
            return;

        // The mesh changes only when the manager reports that groceries were given.
        if (!SC_StageManager.instance.CartGroceries_CheckIfGivesGroceries())
            return;

        shelfEmpty = true;

        mFilter.sharedMesh = newMesh;
    }
}

/*
 * One-shot trigger: a collider tagged Trolley makes the level manager change speed according to
 * speedUP and plays the optional sound. It then deactivates this GameObject so it fires once.
 */
using UnityEngine;

public class KindaYourProblem_SpeedChanger : MonoBehaviour
{
    [SerializeField] private bool speedUP;
    [SerializeField] private AudioSource soundo;

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;

        KindaYourProblem_LevelManager.instance.ChangeTrolleySpeed(speedUP);
        if(soundo != null)
        {
            soundo.Play();
        }
        gameObject.SetActive(false);
    }
}

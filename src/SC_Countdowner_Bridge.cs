/*
 * Exposes two methods that forward to the referenced SC_Countdowner, ending the countdown or
 * hiding its numbers.
 */
using UnityEngine;

public class SC_Countdowner_Bridge : MonoBehaviour
{
    [SerializeField] private SC_Countdowner countdowner;

    public void _A_CountdownEnded()
    {
        countdowner.CountdownEnded();
    }

    public void _A_TurnOffCountdow()
    {
        countdowner.TurnOffNumbers();
    }
}

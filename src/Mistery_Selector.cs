/*
 * At start, marks one randomly chosen box from the array as holding a person.
 */
using UnityEngine;

public class Mistery_Selector : MonoBehaviour
{
    [SerializeField] private Mistery_MisteryBox[] boxes;

    private void Start()
    {
        boxes[Random.Range(0, boxes.Length)].misteryBoxHasPersonInside = true;
    }

}

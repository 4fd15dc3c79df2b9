/*
 * Declares empty Start and Update methods, so the component adds no behaviour.
 */
using UnityEngine;

public class MenuStageSelectionInteractions : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

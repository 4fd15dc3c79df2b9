/*
 * Start and Update both have empty bodies, so attaching this component changes nothing.
 */
using UnityEngine;

public class Whadafa : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}

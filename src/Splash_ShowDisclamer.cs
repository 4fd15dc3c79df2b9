/*
 * Component with empty Start and Update; attaching it has no effect.
 */
using UnityEngine;

public class Splash_ShowDisclamer : MonoBehaviour
{
    void Start()    {        }
    void Update()    {        }
}

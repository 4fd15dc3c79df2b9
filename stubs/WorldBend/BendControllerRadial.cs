// Stand-in for the world-bend shader controller (BendControllerRadial): holds whether the bend is on; nothing is drawn.
using UnityEngine;

public class BendControllerRadial : MonoBehaviour
{
    public bool m_bendOn;
}

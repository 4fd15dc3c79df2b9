// Stand-in for the Unity Movement AI package (UnityMovementAI): only imported by the game, so one plain type.
namespace UnityMovementAI
{
    public class SteeringBasics : UnityEngine.MonoBehaviour { }
}

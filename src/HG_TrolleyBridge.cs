/*
 * Forwards lose and human-kill feedback to HG_FeedbackMaster; Feedback_Win does nothing.
 */
using UnityEngine;

public class HG_TrolleyBridge : MonoBehaviour
{

    public void Feedback_Win()
    {

    }
    public void Feedback_Lose()
    {
        HG_FeedbackMaster.instance.Feedback_KillSishyphus();
    }
    public void Feedback_KillHumans()
    {
        HG_FeedbackMaster.instance.Feedback_KillHumans();
    }
}

/*
 * Plays the countdown and result animations; for a result it rewrites two language lines to an
 * index picked by result type before playing the win clip. CountdownEnded and TurnOffNumbers are
 * reached through the bridge and forward to the stage manager or hide the numbers.
 */
using UnityEngine;

public class SC_Countdowner : MonoBehaviour
{
    [SerializeField] private Animator anim;

    [Space(10)]
    [SerializeField] private Language_SpecificLines[] theLine;

    private string startAnim = "SC_Countdown_Count_Anim";
    private string winAnim = "SC_Countdown_Win";

    public void DoCountDown()
    {
        anim.Play(startAnim);
    }

    public void ShowVictoryOrDefeat(string resultType)
    {
        anim.gameObject.SetActive(true);


        int lang = 0;

        // "Win" gives 2, "Time" 3 and "Moral" 4; any other string keeps 0.
        switch (resultType)
        {
            case "Win": lang = 2; break;
            case "Moral": lang = 4; break;
            case "Time": lang = 3; break;
        }


        // The lines are overridden while the animator is off and it is re-enabled before the clip
        // plays.
        anim.enabled = false;

        theLine[0].OverrideLine(lang);
        theLine[1].OverrideLine(lang);

        anim.enabled = true;

        anim.Play(winAnim);

    }

    public void CountdownEnded()
    {
        SC_StageManager.instance.CountdownEnded();
    }

    public void TurnOffNumbers()
    {
        anim.gameObject.SetActive(false);
    }

}

/*
 * Keeps a UI element over a world target and runs a timed sequence that animates a send and then
 * opens share pages. Update maps the target through Camera.main into canvas-centred coordinates
 * every frame, then steps the sequence. _SendTweet starts the sequence: a 0.1 s wait, the "Send"
 * animation, a 1 s wait, then a random localized text inserted into two compose links. Each state
 * transition takes one frame.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;

public class CellPhoneLevel_Behe : MonoBehaviour
{
    [SerializeField] private Camera mainCamera;
    [SerializeField] private RectTransform canvas;
    [SerializeField] private RectTransform recttoMove;
    [SerializeField] private Transform target;

    [SerializeField] private Animator anim;
    [SerializeField] private string urlToOpen = "https://twitter.com/intent/tweet?text=Naughty%20text%0A%23TheTrolleySolution%20-%20%40byDorveDex";
    private string x_urlStart = "https://twitter.com/intent/tweet?text=";
    private string x_urlEnd = "%0A%0A%40TheTrolleyGame%20-%20%40byDorveDex%0A%0A%23TheTrolleySolution";
    private string blue_urlStart = "https://bsky.app/intent/compose?text=";
    private string blue_urlEnd = "%0A%0A%40TheTrolleyGame%20-%20%40byDorveDex%0A%0A%23TheTrolleySolution";

    [Space(20f)]
    [SerializeField] private TextAsset[] allTweets;

    //==
    private States state;
    /// <summary>
    /// Countdown in seconds, set before each wait state and decremented by Waiter.
    /// </summary>
    private float waitCounter;
    /// <summary>
    /// Idle does nothing; the others run in order WaitA, Animate, WaitB, Tweet, then back to Idle.
    /// </summary>
    private enum States
    {
        Idle, WaitA, Animate, WaitB, Tweet
    }

    private void Update()
    {
        /// follow target in screen space
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(target.position);
        // Viewport 0–1 is mapped to canvas coordinates centred at 0; e.g. viewport (1, 1) on a
        // 1920×1080 canvas gives (960, 540).
        Vector3 worldPosition = new Vector3(
            viewportPosition.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            viewportPosition.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f,
            0);

        // Assumes the element's parent is centred on the canvas, matching the centred coordinates.
        recttoMove.localPosition = worldPosition;

        // The sequence advances after the element is positioned.
        TweetMachine();
    }

    public void _SendTweet()
    {
        // Calling again during a run restarts from the short wait.
        waitCounter = 0.1f;
        state = States.WaitA;
    }

    private void TweetMachine()
    {
        switch (state)
        {
            // Counts down until Waiter reports zero, then moves to the animation.
            case States.WaitA: 
                if (Waiter())
                {
                    state = States.Animate;
                    break;
                }
                break;
            case States.Animate:
                // The animation starts on the frame after the short wait ends.
                anim.Play("Send");
                waitCounter = 1.0f;
                state = States.WaitB;
                break;
            // Waits one second after starting the animation before opening the pages.
            case States.WaitB: 
                if (Waiter())
                { 
                    state = States.Tweet;
                    break;
                }
                break;
            // Opens the pages once and returns to Idle.
            case States.Tweet:
                SendTweet();
                state = States.Idle;
                break;
        }
    }

    /// <summary>
    /// Decrements the countdown by this frame's time and returns true once it is at or below zero.
    /// </summary>
    private bool Waiter()
    {
        waitCounter -= Time.deltaTime;
        if(waitCounter <= 0) return true;
        return false;
    }

    private string GetTweet()
    {
        // Picks one of allTweets at random and gets its text from the language feeder; an empty
        // array throws.
        string idString = GM_LanguageTextFeeder.GetControversialTweet(allTweets[Random.Range(0, allTweets.Length)]);

        return idString;
    }

    private void SendTweet()
    {
        string tweetText = GetTweet();

        // The text is inserted between prefix and suffix as returned, with no encoding applied
        // here.
        Application.OpenURL(blue_urlStart + tweetText + blue_urlEnd);

        Application.OpenURL(x_urlStart + tweetText + x_urlEnd);
    }
}

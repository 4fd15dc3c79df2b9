/*
 * A pop-up window that scales up along scaleCurve when spawned and stays until CloseWindow. It
 * then scales back down along the same curve and destroys itself. Its text lines come from
 * textSource, and its spot is freed as soon as closing starts, not when the object is gone.
 */
using UnityEngine;
using TMPro;

public class HG_SpamWindow : MonoBehaviour
{
    enum PopUpStates { Grow, Show, Shrink }
    PopUpStates state;
    
    [SerializeField]
    private RectTransform window;
    [SerializeField]
    private TextMeshProUGUI[] textShowers;
    [SerializeField]
    private TextAsset textSource;
    [Space(10), SerializeField]
    private AnimationCurve scaleCurve;
    private float ogScale = 0.9f;
    private float counter, duration = 0.5f;

    [Space(10)]
    public HG_PopUpSpot spot;



    void Awake()
    {
        // Starts at zero scale so nothing shows before Grow runs.
        window.localScale = Vector3.zero;
    }



    void Start()
    {
        foreach (TextMeshProUGUI feedback in textShowers)
        {
            feedback.text = "";
            feedback.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        }

        string[] feddbackForThings = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(textSource);
        // Expects the text source to give at least as many lines as there are textShowers.
        for (int i = 0; i < textShowers.Length; i++)
        {
            textShowers[i].text = feddbackForThings[i];
        }
        Sound_SoundPlayer.instance.Play("I_Bubble");
    }


    void Update()
    {
        switch (state)
        {
            case PopUpStates.Grow:
                if (!Grow())
                    return;
                state = PopUpStates.Show;
                break;
            case PopUpStates.Shrink:
                if (!Shrink())
                    return;
                state = PopUpStates.Grow;
                Destroy(gameObject);
                break;
        }

    }



    public void SetPositions(Vector3 anchoredPosition)
    {
        window.anchoredPosition = anchoredPosition;
    }



    public void CloseWindow()
    {
        if (state == PopUpStates.Shrink)
            return;

        spot.SetAsAvailable();

        Sound_SoundPlayer.instance.Play("I_Click");
        state = PopUpStates.Shrink;
    }


    private bool Grow()
    {
        counter += Time.deltaTime;
        // The clamp makes counter land exactly on duration, so the equality check below can end
        // the grow.
        counter = Mathf.Clamp(counter, 0, duration);
        float progress = scaleCurve.Evaluate(counter / duration);
        // Example: counter 0.25 of duration 0.5 evaluates the curve at 0.5, and that value times
        // 0.9 is the scale.
        window.localScale = Vector3.one * (progress) * ogScale;

        return counter == duration;
    }



    private bool Shrink()
    {
        // Counts down from wherever Grow left counter, so closing a window mid-grow shrinks it
        // only from its current size.
        counter -= Time.deltaTime;
        counter = Mathf.Clamp(counter, 0, duration);
        float progress = scaleCurve.Evaluate(counter / duration);
        window.localScale = Vector3.one * (progress) * ogScale;

        return counter == 0;
    }


}

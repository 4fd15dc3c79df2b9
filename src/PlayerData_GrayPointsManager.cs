/*
 * Drives a points display that fades its icon and text in or out together and counts the number up
 * toward a target. ShowHide sets the fade direction, which runs each frame until the alpha reaches
 * its target and then returns to Idle. GivePoints starts a count that adds one point every 0.1
 * unscaled seconds; SetPointsAtStart sets the number without counting. Both effects use unscaled
 * time, so they run when Time.timeScale is zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerData_GrayPointsManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI pointsText;
    [SerializeField] private Image pointsImage;

    private enum ShowStates
    {
        Idle,
        Show,
        Hide
    }

    private ShowStates showState = ShowStates.Idle;

    private float alphaSpeed = .75f;

    private bool doIncrease;
    private int currentValue;
    private int targetValue;

    private float increaseCounter;

    public void SetPointsAtStart(int points)
    {
        currentValue = points;
        targetValue = points;
        doIncrease = false;
        pointsText.text = points.ToString();
    }

    /// <summary>
    /// The shown number counts up from currentValue to targetValue, one point each step.
    /// </summary>
    public void GivePoints(int currentValue, int targetValue)
    {
        this.currentValue = currentValue;
        this.targetValue = targetValue;
        pointsText.text = currentValue.ToString();
        increaseCounter = 0f;
        doIncrease = true;
    }

    public void ShowHide(bool show)
    {
        showState = show ? ShowStates.Show : ShowStates.Hide;
    }

    private void Update()
    {
        switch (showState)
        {
            case ShowStates.Show:
                // MoveTowards lands exactly on the target, so the equality test in Alpha does end
                // the fade.
                if (Alpha(1f)) showState = ShowStates.Idle;
                break;
            case ShowStates.Hide:
                if (Alpha(0f)) showState = ShowStates.Idle;
                break;
        }

        if (!doIncrease) return;
        increaseCounter += Time.unscaledDeltaTime;
        // With current 5 and target 8, the text shows 6, 7 and 8 at 0.1 s intervals, about 0.3 s
        // in all.
        if (increaseCounter < 0.1f) return;
        increaseCounter = 0f;
        currentValue++;
        pointsText.text = currentValue.ToString();
        // The check comes after the increment, so GivePoints(5, 5) still shows one step and ends
        // at 6.
        doIncrease = currentValue < targetValue;
    }

    private bool Alpha(float target)
    {
        Color c = pointsImage.color;
        // At 0.75 per second a full fade between 0 and 1 takes about 1.33 s.
        c.a = Mathf.MoveTowards(c.a, target, alphaSpeed * Time.unscaledDeltaTime);
        pointsImage.color = c;
        // The text keeps its own RGB and only copies the image's alpha.
        pointsText.color = new Color(pointsText.color.r, pointsText.color.g, pointsText.color.b, c.a);
        return c.a == target;
    }
}

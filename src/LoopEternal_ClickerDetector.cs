using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Flags auto-clicking when click intervals are too regular or repeat in a pattern; the first
/// detection warns, the next one bans.
/// </summary>
public class LoopEternal_ClickerDetector : MonoBehaviour
{
    [HeaderAttribute("Detection Settings")]
    [SerializeField] private int sampleSize = 20;
    [SerializeField] private float minDeviationThreshold = 0.01f;
    [SerializeField] private float patternTolerance = 0.02f;
    [SerializeField] private float minClickInterval = 0.05f;
    [SerializeField] private int allowedOutliers = 2;

    [Space(15)]
    [SerializeField] private UnityEvent triggerWhenWarning;
    [SerializeField] private UnityEvent triggerWhenBan;

    private List<float> clickTimestamps = new List<float>();
    private List<float> clickIntervals = new List<float>();

    /// <summary>
    /// One warning is allowed: starting at 1, the first detection warns and the second bans.
    /// </summary>
    private int strikeCounter = 1;
    public void ClickTriggered()
    {
        float currentTime = Time.time;

        // Ignore any clicks that come sooner than the minimum click interval
        if (clickTimestamps.Count > 0 && (currentTime - clickTimestamps.Last()) < minClickInterval)
        {
            return;
        }

        clickTimestamps.Add(currentTime);

        // Keep only the latest N clicks
        if (clickTimestamps.Count > sampleSize)
        {
            clickTimestamps.RemoveAt(0);
        }

        // Calculate the click intervals
        if (clickTimestamps.Count >= 2)
        {
            // Intervals are rebuilt from the current window on every accepted click, so they
            // always match the last sampleSize timestamps.
            clickIntervals.Clear();

            for (int i = 1; i < clickTimestamps.Count; i++)
            {
                float delta = clickTimestamps[i] - clickTimestamps[i - 1];
                clickIntervals.Add(delta);
            }
            DetectAutoClicker();
        }
    }

    private void DetectAutoClicker()
    {
        // Eight intervals means at least nine accepted clicks before any check runs.
        if (clickIntervals.Count < 8) // minimum number of clicks
        {
            return;
        }

        // 1. Check consistency (low standard deviation)
        float avg = clickIntervals.Average();
        // Population standard deviation. Example: intervals all 0.100 s give 0, which is below
        // 0.01 and counts as a detection.
        float stdDev = Mathf.Sqrt(clickIntervals.Average(i => Mathf.Pow(i - avg, 2)));

        if (stdDev < minDeviationThreshold)
        {
            PosibleAutoClickerDetected();
            return;
        }

        // 2. Check repeating pattern with allowed outliers
        if (HasRepeatingPattern(clickIntervals))
        {
            PosibleAutoClickerDetected();
            return;
        }

    }


    /// <summary>
    /// For each period p from 2 to n/2, compares every interval with the one p later. Up to
    /// allowedOutliers mismatches above patternTolerance still count as a match. Example: 0.1, 0.3
    /// repeated gives no mismatches at p = 2.
    /// </summary>
    private bool HasRepeatingPattern(List<float> intervals)
    {
        int n = intervals.Count;

        // We'll check for patterns of lengths 2 to n/2 (e.g., if we have 8 intervals, we check for [A,B], [A,B], [A,B], etc.)
        for (int patternLength = 2; patternLength <= n / 2; patternLength++)
        {
            int mismatchCount = 0;

            // Check each segment for consistency with the current pattern length
            for (int i = 0; i < n - patternLength; i++)
            {
                float currentInterval = intervals[i];
                float nextInterval = intervals[i + patternLength];

                // If the difference between the current and the next interval is more than the tolerance, count a mismatch
                if (Mathf.Abs(currentInterval - nextInterval) > patternTolerance)
                {
                    mismatchCount++;

                    // If the mismatch count exceeds allowed outliers, break early
                    if (mismatchCount > allowedOutliers)
                        break;
                }
            }

            // If the pattern holds with allowed outliers, we can say that it's a potential cheating detection
            if (mismatchCount <= allowedOutliers)
            {
                return true;  // Pattern found with allowed outliers
            }
        }

        return false;  // No consistent pattern found
    }


    private void PosibleAutoClickerDetected()
    {
        // History is cleared, so another detection needs a fresh set of at least nine clicks.
        clickTimestamps.Clear();
        clickIntervals.Clear();

        if(strikeCounter > 0)
        {
            strikeCounter--;

            triggerWhenWarning.Invoke();
            return;
        }

        triggerWhenBan.Invoke();
    }
}

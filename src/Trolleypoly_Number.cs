/*
 * Shows a pooled floating number for a click. Start sets both labels to the formatted per-click
 * money followed by " +", and records a path 300 units straight up. Update moves along that path
 * by the mov curve, fades both labels by the alpha curve and deactivates the object after 1.25
 * seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_Number : MonoBehaviour, I_TrolleyPoly_Pooleable
{
    [SerializeField] RectTransform rect;
    [SerializeField] TextMeshProUGUI[] nums;
    [Space(10)]
    [SerializeField] AnimationCurve mov;
    [SerializeField] AnimationCurve alpha;
    Vector3 startPos;
    Vector3 endPos;
    float duration = 1.25f;
    float counter;

    void I_TrolleyPoly_Pooleable.Start(Vector3 position)
    {
        counter = 0;
        rect.anchoredPosition = position;
        // The positioned overload reads localPosition after setting the anchored position, so the
        // path starts at the new spot.
        startPos = rect.localPosition;
        // For example, a start of (0, 40, 0) gives an end of (0, 340, 0).
        endPos = rect.localPosition + (Vector3.up * 300);
        string num = Trolleypoly_Feedback.instance.MoneyFormater(Trolleypoly_PlayerData_Manager.instance.playerData.moneyPerClick, false, false) + " +";
        nums[0].text = num;
        nums[1].text = num;
    }

    void I_TrolleyPoly_Pooleable.Start()
    {
        counter = 0;
        startPos = rect.localPosition;
        endPos = rect.localPosition + (Vector3.up * 300);
        string num = Trolleypoly_Feedback.instance.MoneyFormater(Trolleypoly_PlayerData_Manager.instance.playerData.moneyPerClick, false, false) + " +";
        nums[0].text = num;
        nums[1].text = num;
    }

    private void Update()
    {
        counter += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(startPos, endPos, mov.Evaluate(counter / duration));
        float transparency = alpha.Evaluate(counter / duration);
        nums[0].color = new Color(nums[0].color.r, nums[0].color.g, nums[0].color.b, transparency);
        nums[1].color = new Color(nums[1].color.r, nums[1].color.g, nums[1].color.b, transparency);
        // The last frame may evaluate the curves slightly past 1 before the object is hidden.
        if (counter >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}

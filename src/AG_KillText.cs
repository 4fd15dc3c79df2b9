/*
 * Animates one pooled kill message: SetKillText places it and sets its text, then Update raises it
 * 300 units and fades it over 1.5 seconds along two curves before hiding it.
 */
using TMPro;
using UnityEngine;

public class AG_KillText : MonoBehaviour
{
    [SerializeField] private RectTransform rect;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private AnimationCurve mov;
    [SerializeField] private AnimationCurve alpha;
    private float counter;

    private Vector3 startPos;
    private Vector3 endPos;
    private float duration = 1.5f;


    #region METHODS

    private void Start()
    {
        text.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
    }
    private void Update()
    {
        counter += Time.deltaTime;
        // Both curves are sampled at elapsed time over duration, which runs from 0 to about 1.
        transform.localPosition = Vector3.Lerp(startPos, endPos, mov.Evaluate(counter/ duration));
        float alphaValue = alpha.Evaluate(counter / duration);
        text.color = new Color(text.color.r, text.color.g, text.color.b, alphaValue);

        if(counter < duration) { return; }
        gameObject.SetActive(false);
    }

    public void SetKillText(Vector3 position, string killText)
    {
        counter = 0;
        rect.anchoredPosition = position;
        startPos = rect.localPosition;
        // The end point comes from the placed position, so each message rises from where it
        // appeared.
        endPos = rect.localPosition + Vector3.up * 300f;
        text.text = killText;
    }

    #endregion
}

/*
 * Fades a text label's alpha. StartUIText caches the label and must precede SetAlphaColor and
 * GetAlphaColor. ForceAlphaColor looks the label up itself, so it can run first.
 */
using TMPro;
using UnityEngine;

public class UI_Text : MonoBehaviour
{
    TextMeshProUGUI text;

    public void StartUIText()
    {
        text = GetComponent<TextMeshProUGUI>();
    }
    public void ForceAlphaColor(float alpha)
    {
        text = GetComponent<TextMeshProUGUI>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }
    public void SetAlphaColor(float alpha)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }
    public float GetAlphaColor()
    {
        return text.color.a;
    }
}

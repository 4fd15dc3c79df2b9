using UnityEngine;

/// <summary>
/// Anything that follows the colour chosen in the settings. GM_ConfigSystem calls SetColor on every
/// listener that entered its colour list.
/// </summary>
public interface I_ColorSet
{
    void SetColor(Color color);
}

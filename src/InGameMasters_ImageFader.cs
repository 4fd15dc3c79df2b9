/*
 * Fades a UI image's alpha toward a target at 2 units per second and returns true once it is
 * reached, or sets it at once; the color channels stay unchanged, and the image is activated on
 * Start.
 */
using UnityEngine;
public class InGameMasters_ImageFader : MonoBehaviour
{

    [SerializeField] UnityEngine.UI.Image fader;

    private void Start()
    {
        fader.gameObject.SetActive(true);
    }
    public bool FadeImage(float target)
    {
        float alpha = fader.color.a;
        alpha = Mathf.MoveTowards(alpha, target, 2f * Time.deltaTime);
        fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, alpha);
        return target == alpha;
    }
    public void ForceImage(float target)
    {
        fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, target);
    }
}

/*
 * Animates one pooled lamp particle. Start resets its timer and picks left or right at random.
 * Update then moves the image away from its start position by the horizontal and vertical curves,
 * scaled by distanceX and distanceY, fades it by the alpha curve and spins it. The object
 * deactivates itself after 1.25 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_Lamp : MonoBehaviour, I_TrolleyPoly_Pooleable
{
    [SerializeField] Image image;
    [Space(10)]
    public float distanceX = 50;
    public float distanceY = 100;
    [Space(10)]
    [SerializeField] AnimationCurve vertical;
    [SerializeField] AnimationCurve horizontal;
    [SerializeField] AnimationCurve alpha;
    Vector3 startPos;
    float duration = 1.25f;
    float counter;
    float leftRightMultiplier;

    void I_TrolleyPoly_Pooleable.Start(Vector3 position)
    {
        counter = 0;
        image.rectTransform.anchoredPosition = position;
        startPos = image.rectTransform.anchoredPosition;
        // With ints, Random.Range(0, 2) returns 0 or 1, so the side is -1 or 1 with equal odds.
        leftRightMultiplier = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        transform.localEulerAngles = Vector3.zero;
    }

    void I_TrolleyPoly_Pooleable.Start()
    {
        counter = 0;
        startPos = image.rectTransform.anchoredPosition;
        leftRightMultiplier = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
        transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        counter += Time.deltaTime;
        float transparency = alpha.Evaluate(counter / duration);
        image.color = new Color(image.color.r, image.color.g, image.color.b, transparency);
        // For example, a curve value of 0.5 with distanceX 50 moving left gives an offset of -25.
        float distX = horizontal.Evaluate(counter / duration) * distanceX * leftRightMultiplier;
        float distY = vertical.Evaluate(counter / duration) * distanceY;
        image.rectTransform.anchoredPosition = startPos + new Vector3(distX, distY, 0);

        // Spins 50 degrees per second about z, with the sign opposite to leftRightMultiplier.
        transform.Rotate(Vector3.forward * leftRightMultiplier * -50 * Time.deltaTime);
        if (counter >= duration)
        {
            gameObject.SetActive(false);
        }
    }
}

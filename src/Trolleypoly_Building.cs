/*
 * Pops a UI image in along its curve over 0.25 seconds when it starts, ending at unit scale. If
 * randomizeSprite is set, it also picks one of the sprites at random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_Building : MonoBehaviour
{
    [SerializeField] Image image;
    [SerializeField] bool randomizeSprite;
    [SerializeField] Sprite[] sprites;
    float duration = 0.25f;
    [Space(20)]
    float counter;
    [SerializeField] AnimationCurve popUpCurve;
    private void Start()
    {
        StartCoroutine(PopUp());
        if (!randomizeSprite)
        {
            return;
        }
        // With int bounds, Random.Range excludes the upper bound, so any index from 0 to
        // sprites.Length - 1 can come out.
        image.sprite = sprites[Random.Range(0, sprites.Length)];
    }

    IEnumerator PopUp()
    {
        while(counter < duration)
        {
            counter += Time.deltaTime;
            image.rectTransform.localScale = Vector3.one * popUpCurve.Evaluate(counter / duration);
            yield return null;
        }
        image.rectTransform.localScale = Vector3.one;
    }
}

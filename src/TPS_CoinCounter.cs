/*
 * Keeps the player's coin total, shows it as a padded number and animates the coin icon on each
 * change. AddCoin and RemoveCoins each stop the other's running animation before starting their
 * own, so only one of GoodFeedback (a scale pulse shaped by collectCurve) and BadFeedback (a
 * blink) runs at a time. PlayerGatherEnough compares the total with neededCoins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TPS_CoinCounter : MonoBehaviour
{
    // Enough Collected Coins?
    [SerializeField] private int neededCoins;

    // Coin stuff
    [SerializeField] private int coins;
    private int loseAmmount = 3;

    // Coin IU Visuals
    [SerializeField] private RectTransform coinIcon;
    [SerializeField] private TextMeshProUGUI coinAmmount;

    // Coin Animation
    [SerializeField] private AnimationCurve collectCurve;
    private float duration = 1f;

    [SerializeField] private AudioSource coinGetSound;
    [SerializeField] private AudioSource coinLoseSound;

    private bool doFeedback;
    private bool isGood;
    private float aniCounter;

    private int iterations = 6;
    private float betweenIteration = 0.2f;
    private int iterationCounter;
    private float betweenCounter;

    private void Start()
    {
        // The "000" format pads to three digits, so 7 shows as 007; values above 999 show all
        // their digits.
        coinAmmount.text = coins.ToString("000");
    }

    public void AddCoin()
    {
        coins++;

        coinAmmount.text = coins.ToString("000");

        // The running loss blink stops, with the icon shown, before the gain animation starts.
        StopAllCoroutines();
        coinIcon.gameObject.SetActive(true);
        StartCoroutine(GoodFeedback());

        coinGetSound.Play();
    }

    public bool RemoveCoins()
    {
        // hadCoins is read before the deduction: with 2 coins the loss of 3 leaves 0 and still
        // returns true, while with 0 coins it returns false.
        bool hadCoins = coins > 0;

        coins -= loseAmmount;
        coins = coins < 0 ? 0 : coins;

        coinAmmount.text = coins.ToString("000");

        // The running gain animation stops, with the icon's size put back, before the blink.
        StopAllCoroutines();
        coinIcon.localScale = Vector3.one;
        StartCoroutine(BadFeedback());

        coinLoseSound.Play();

        return hadCoins;
    }

    private IEnumerator GoodFeedback()
    {
        aniCounter = 0;

        while(aniCounter < duration)
        {
            aniCounter += Time.deltaTime;
            // The curve is sampled from 0 to just past 1 over one second, then the scale is set
            // back to 1.
            coinIcon.localScale  = Vector3.one * collectCurve.Evaluate(aniCounter / duration);

            yield return null;
        }

        coinIcon.localScale = Vector3.one;
    }

    private IEnumerator BadFeedback()
    {
        betweenCounter = betweenIteration;
        iterationCounter = iterations;

        while (iterationCounter > 0)
        {
            betweenCounter -= Time.deltaTime;

            // The inner loop catches up when a frame lasts longer than 0.2 s, making several
            // toggles in one frame; the line after the outer loop leaves the icon visible however
            // the count ends.
            while(betweenCounter < 0 && iterationCounter > 0)
            {
                coinIcon.gameObject.SetActive(!coinIcon.gameObject.activeSelf);
                iterationCounter--;
                betweenCounter += betweenIteration;
            }

            yield return null;
        }

        coinIcon.gameObject.SetActive(true);
    }

    public bool PlayerGatherEnough()
    {
        return coins >= neededCoins;
    }
}

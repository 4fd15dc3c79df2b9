/*
 * While spamSpam is set, spawns an HG_SpamWindow at a random free HG_PopUpSpot every spamTimes.x
 * to spamTimes.y seconds. It cycles through the window prefabs in an order shuffled once at Start.
 * Windows are parented to this object, which lets StopAllPopUps find and close all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HG_PopUpManager : MonoBehaviour
{
    public bool spamSpam;

    [Space(15), SerializeField] private Vector2 spamTimes;
    private float timeCounter;

    [Space(5), SerializeField] private HG_SpamWindow[] spamWindows;
    private int spamIndex;

    [Space(5), SerializeField] private HG_PopUpSpot[] spots;
    private int spotIndex;



    void Start()
    {
        Shuffle(spamWindows);
        Shuffle(spots);
    }



    void Update()
    {
        if (!spamSpam)
            return;

        // timeCounter starts at 0, so the first window appears on the first frame that spamming is
        // on.
        timeCounter -= Time.deltaTime;
        if (timeCounter > 0f)
            return;

        // The timer restarts even when every spot is taken, so a full screen just skips this
        // round.
        timeCounter = Random.Range(spamTimes.x, spamTimes.y);
        if (!SpacesAvailables())
            return;

        HG_PopUpSpot handyDandySpot = GetRandomUnoccupiedSpot();
        HG_SpamWindow spamWindow = GetTheWindow();


        spamWindow.SetPositions(handyDandySpot.AnchoredPosition());
        handyDandySpot.SetAsOccupied();
        spamWindow.spot = handyDandySpot;


    }



    private bool SpacesAvailables()
    {
        foreach (HG_PopUpSpot spot in spots)
        {
            if (!spot.ocupied)
                return true;
        }

        return false;
    }



    private HG_PopUpSpot GetRandomUnoccupiedSpot()
    {
        List<HG_PopUpSpot> unccupied = new List<HG_PopUpSpot>();
        foreach (HG_PopUpSpot spot in spots)
        {
            if (!spot.ocupied)
                unccupied.Add(spot);
        }

        if (unccupied.Count == 0)
            return null;

        return unccupied[Random.Range(0, unccupied.Count)];
    }



    private HG_SpamWindow GetTheWindow()
    {
        HG_SpamWindow w = Instantiate(spamWindows[spamIndex], transform);

        spamIndex++;
        // Wraps to 0 after the last prefab: with three prefabs the indices go 0, 1, 2, 0.
        if (spamIndex > spamWindows.Length - 1)
            spamIndex = 0;

        return w;
    }



    public void StopAllPopUps()
    {
        spamSpam = false;
        HG_SpamWindow[] wings = GetComponentsInChildren<HG_SpamWindow>();
        foreach (HG_SpamWindow window in wings)
        {
            window.CloseWindow();
        }
    }



    /// <summary>
    /// Shuffles in place, so the serialized arrays themselves are reordered. For a list of 3, k is
    /// drawn from 0–2 and swapped with index 2, then from 0–1 and swapped with index 1.
    /// </summary>
    private void Shuffle<T>(IList<T> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            int k = rng.Next(n--);
            T temp = list[n];
            list[n] = list[k];
            list[k] = temp;
        }
    }

}

/*
 * Spawns a set number of soldiers through child spawn slots, one attempt every two seconds after
 * StartBattle, and tells the manager the step has ended once none remain to spawn and every slot
 * reports itself available. Slots are shuffled at start so their visiting order differs between
 * runs.
 */
using System.Linq;
using UnityEngine;

public class AG_Battle : MonoBehaviour
{
    [SerializeField] private int ammountOfSoldiers;
    [Space(10)]
    [SerializeField] private AG_Battle_Positions[] positions;
    private bool doFightMachine;

    float timeBetweenSoldierSpawn = 2f;
    int positionIndex;

    private float timeCounter;


    private void Start()
    {
        positions = GetComponentsInChildren<AG_Battle_Positions>();

        var rng = new System.Random();
        // Ordering by a fresh random number per slot shuffles the array.
        positions = positions.OrderBy(x => rng.Next()).ToArray();

    }


    public void StartBattle()
    {
        doFightMachine = true;
    }
    
    private void Update()
    { 
        // Nothing advances, not even the spawn timer, unless the level is in play and the manager
        // is in none of the states listed below.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }

        switch (AG_Manager.instance.state)
        {
            case AG_Manager.GameStates.Lose:
            case AG_Manager.GameStates.Win:
            case AG_Manager.GameStates.Cinematic:
            case AG_Manager.GameStates.Paused:
                return;

        }

        if (!doFightMachine) { return; }

        timeCounter -= Time.deltaTime;
        // timeCounter starts at zero, so the first attempt comes on the first running frame.
        if (timeCounter > 0) { return; }

        timeCounter = timeBetweenSoldierSpawn;


        // Checked on each tick, so the step ends on the first tick after the last soldier's slot
        // is free again.
        if (WaveEnded())
        {
            AG_Manager.instance.ActionEnded();
            doFightMachine = false;
            return;
        }

        if (ammountOfSoldiers <= 0) { return; }

        // The index rises before use and wraps past the end; with three slots it visits 1, 2, 0, 1
        // and so on.
        positionIndex++;
        positionIndex = positionIndex > positions.Length - 1 ? 0 : positionIndex;

        // A busy slot uses up this attempt without a spawn; the next slot is tried two seconds
        // later.
        if (!positions[positionIndex].isAvalable) { return; }

        ammountOfSoldiers--;

        Vector3[] pathpoints = new Vector3[positions[positionIndex].positions.Length];

        for (int i = 0; i < positions[positionIndex].positions.Length; i++)
        {
            pathpoints[i] = positions[positionIndex].positions[i].position;
        }

        AG_SoldierSpawner.instance.SpawnSoldier(positions[positionIndex].setup, pathpoints, positions[positionIndex]);
    }

    private bool WaveEnded()
    {
        if (ammountOfSoldiers > 0) { return false; }

        for (int i = 0; i < positions.Length; i++)
        {
            if (!positions[i].isAvalable)
            {
                return false;
            }
        }

        return true;
    }
}

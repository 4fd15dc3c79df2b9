/*
 * Keeps a pool of ten soldiers created from a template and hands them out in rotation. Start fills
 * the pool with inactive copies. Each SpawnSoldier takes the soldier at the front, puts it back at
 * the end, activates it and sets it up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AG_SoldierSpawner : MonoBehaviour
{
    public static AG_SoldierSpawner instance;
    [SerializeField] private AG_Soldier soldierTemplate;
    private Queue<AG_Soldier> soldiers = new Queue<AG_Soldier>();
    private int amountOfSoldiers = 10;
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        for (int i = 0; i < amountOfSoldiers; i++)
        {
            var currentSoldier = Instantiate(soldierTemplate, transform.position, transform.rotation);
            currentSoldier.gameObject.SetActive(false);
            soldiers.Enqueue(currentSoldier);
        }
    }
    /// <summary>
    /// Calling this before Start has filled the queue makes Dequeue throw. With ten soldiers, the
    /// eleventh call reuses the first one whatever its state.
    /// </summary>
    public void SpawnSoldier(AG_Soldier.Setup setup, Vector3[] positions, AG_Battle_Positions battlePosition)
    {
        var template = soldiers.Dequeue();
        soldiers.Enqueue(template);
        template.gameObject.SetActive(true);
        template.SetEnemy(setup, positions, battlePosition);
    }

}

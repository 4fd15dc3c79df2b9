/*
 * Keeps fixed-size pools of canvas effect objects, which are created inactive in Start and looked
 * up by name when an effect is requested. Objects are handed out round-robin, and each is given
 * its position through I_TrolleyPoly_Pooleable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI; 

public class Trolleypoly_Pool : MonoBehaviour
{
    [SerializeField] private RectTransform canvas;

    [SerializeField] private Trollypoly_Pool_Pool[] allPools;
    void Start()
    { 
        //create them all
        foreach (var pool in allPools)
        { 
            pool.pool = new Queue<GameObject>();
            for (int i = 0; i < pool.amount; i++)
            {
                GameObject obj = Instantiate(pool.pooleable, canvas);
                pool.pool.Enqueue(obj);
                obj.SetActive(false);
            }
        }
    }

    public void PoolObject(string objectID, Vector2 position)
    {
        Trollypoly_Pool_Pool foundPool = Array.Find(allPools, pp => pp.name == objectID);
        if (foundPool == null) { return; }

        //get it from the pool, and add it back at the end of the queue.
        GameObject obj = foundPool.pool.Dequeue();
        // Re-enqueuing at once makes the queue a ring: the oldest object is reused even if still
        // active, so a pool of amount n shows at most n at once; an amount of 0 makes Dequeue
        // throw.
        foundPool.pool.Enqueue(obj);

        //feedbasck object
        I_TrolleyPoly_Pooleable feedbackObject = obj.GetComponent<I_TrolleyPoly_Pooleable>();

        obj.gameObject.SetActive(true);
        feedbackObject.Start(position);
    }

    public Vector2 GetMouseCanvasPosition(Vector3 mousePosition)
    {
        Vector2 _mousePos;
        // A null camera fits a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, mousePosition, null, out _mousePos);
        return _mousePos;
    }
}

[System.Serializable]
public class Trollypoly_Pool_Pool
{
    public string name;
    public int amount;
    public GameObject pooleable;
    [HideInInspector] public Queue<GameObject> pool;
}

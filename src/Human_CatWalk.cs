/*
 * Walks the object along its own forward axis at speed units per second once A_Move is called;
 * nothing stops it afterwards.
 */
using UnityEngine;

public class Human_CatWalk : MonoBehaviour
{
    [SerializeField] float speed;
    bool move;

    void Update()
    {
        if (!move) { return; }
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    public void A_Move()
    {
        move = true;
    }
}

/*
 * Launches groups of blood-drop rigidbodies in timed waves. SpawnBlood rewinds to the first wave
 * and raises the spawn flag. Update then fires one wave whenever the countdown runs out, waits
 * time seconds before the next, and lowers the flag after the last wave.
 */
using UnityEngine;

public class BloodDrop_Launcher : MonoBehaviour
{
    [SerializeField] Vector2 powa;
    [Space(10)]
    [SerializeField] float cone = 45;
    [SerializeField] float time = 0.015f;

    float counter;
    bool spawn;

    [Space(10)]
    [SerializeField] BloodDrop_Waves[] waves;
    int index;
    Vector3[] resetPos;
    Quaternion[] resetRot;
    void Update()
    {
        if (!spawn)
            return;

        counter -= Time.deltaTime;
        if (counter > 0)
            return;

        // SpawnBlood starts again from the first wave.
        LaunchBlood(waves[index].rbs);

        counter = time;
        index++;

        if (index > waves.Length - 1)
            spawn = false;
    }

    void LaunchBlood(Rigidbody[] rbs)
    {
        foreach (var item in rbs)
        {
            item.gameObject.SetActive(true);

            // Tilt stays within half the cone each way, so 45 gives -22.5 to 22.5 degrees, while
            // the random Y turns that tilt to any heading.
            Vector3 newRot = new Vector3(Random.Range(-cone * 0.5f, cone * 0.5f), Random.Range(-180f, 180f), 0);
            item.transform.rotation = Quaternion.Euler(newRot);
            item.velocity = item.transform.up * Random.Range(powa.x, powa.y);
        }
    }

    [ContextMenu("DO")]
    public void SpawnBlood()
    {
        index = 0;
        spawn = true;
    }

}

[System.Serializable]
public class BloodDrop_Waves
{
    public Rigidbody[] rbs;
}

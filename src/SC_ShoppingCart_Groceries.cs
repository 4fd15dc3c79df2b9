/*
 * Shows the cart's load as a mesh picked by groceriesLevels, capped at 3, and plays a short scale
 * pop whenever a level is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SC_ShoppingCart_Groceries : MonoBehaviour
{
    public int groceriesLevels;
    [Space(20)] [SerializeField] MeshFilter filter;
    [SerializeField] Mesh[] groceriesMeshes;
    [SerializeField] private float duration =  0.3f;
    private float counter;
    [Space(10)] [SerializeField] AnimationCurve popUpCurve;

    public void Groceries_UpdateAmmount()
    {
        // Swaps the mesh with no pop; it is used after the level has been set from outside.
        filter.sharedMesh = groceriesMeshes[groceriesLevels];
    }

    public bool Groceries_AddGroceries()
    {
        groceriesLevels += 1;
        // Meshes must exist for indices 0..3; a fourth addition is refused and the level stays at
        // 3.
        if (groceriesLevels > 3)
        {
            groceriesLevels = 3;
            return false;
        }

        StartCoroutine(PopUp());

        filter.sharedMesh = groceriesMeshes[groceriesLevels];
        return true;
    }

    IEnumerator PopUp()
    {
        counter = 0;
        while (counter < duration)
        {
            counter += Time.deltaTime; 

            float val = popUpCurve.Evaluate(counter / duration);
            filter.transform.localScale = Vector3.one * val;
            yield return null;
        }

        filter.transform.localScale = Vector3.one;
    }
}

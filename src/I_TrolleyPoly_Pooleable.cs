using UnityEngine;

/// <summary>
/// A pooled feedback object of the idle clicker: started where it is, or at the place the pool
/// hands it.
/// </summary>
public interface I_TrolleyPoly_Pooleable
{
    void Start();
    void Start(Vector3 position);
}

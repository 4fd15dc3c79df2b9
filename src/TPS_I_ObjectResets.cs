/// <summary>
/// Anything on a lane runner's rail segment that is put back as it was when the segment is reused.
/// </summary>
public interface TPS_I_ObjectResets
{
    void ResetElement();
}

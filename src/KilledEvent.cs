/// <summary>
/// Holds the Blob a kill notification refers to, set at construction.
/// </summary>
public class KilledEvent
{
    public Blob m_blob;

    public KilledEvent(Blob p_blob)
    {
        m_blob = p_blob;
    }
}

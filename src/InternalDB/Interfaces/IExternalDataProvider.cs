namespace InternalDB.Interfaces
{
    /// <summary>
    /// Source of outside data the internal data base may be given; no member is needed yet.
    /// </summary>
    public interface IExternalDataProvider
    {
    }
}

namespace RALRAREX.DeDuplicator
{
    /// <summary>
    /// Receives the progress of a background job: status with a progress (NaN when unknown) and warnings.
    /// </summary>
    public interface IProgressMonitor
    {
        bool IsUpdateRequested();

        void Report(string status, float progress);

        void Warn(string message);
    }
}

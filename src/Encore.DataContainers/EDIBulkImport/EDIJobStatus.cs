namespace Encore.DataContainers.EDIBulkImport
{
    /// <summary>
    /// Status of an EDI import job.
    /// </summary>
    public enum EDIJobStatus
    {
        InProgress = 1,
        Success = 2,
        NoCompliance = 3,
        HasInteractionMapProblem = 4,
        FatalError = 5
    }
}

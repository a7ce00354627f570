namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Level of the entity a setting belongs to.
    /// </summary>
    public enum EntityHierarchyLevel
    {
        Company = 1,
        Office = 2,
        Patient = 3
    }
}

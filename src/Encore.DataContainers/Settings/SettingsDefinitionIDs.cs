namespace Encore.DataContainers.Settings
{
    /// <summary>
    /// Ids of the entity setting definitions.
    /// </summary>
    public enum SettingsDefinitionIDs
    {
        LowSaturationThreshold = 1
    }
}

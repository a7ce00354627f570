namespace Encore.EDI.DataContainers.Import
{
    /// <summary>
    /// Result of importing one equipment item: its description, type and Encore id.
    /// </summary>
    public class ImportedEquipment
    {
        public string Description { get; set; }
        public EquipmentType Type { get; set; }
        public int Id { get; set; }
    }
}

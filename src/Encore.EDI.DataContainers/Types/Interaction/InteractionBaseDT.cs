using System;

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// Base of all EDI interaction data containers: the fields every interaction has. A 1.8 source
    /// names the interaction type in <see cref="InteractionType"/>, a 2.x source in <see cref="InteractionType2"/>.
    /// </summary>
    public class InteractionBaseDT
    {
        /// <summary>
        /// Gets or sets the id of the interaction in the external system (null when not sent).
        /// </summary>
        public string EntityId { get; set; }

        public EDIDataSourceType EDIDataSource { get; set; }

        /// <summary>
        /// Gets or sets the interaction type as named by a 1.8 source.
        /// </summary>
        public InteractionTypes InteractionType { get; set; }

        /// <summary>
        /// Gets or sets the interaction type as named by a 2.x source.
        /// </summary>
        public Encore.DataContainers.InteractionTypes InteractionType2 { get; set; }

        public DateTime InteractionTime { get; set; }
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Gets or sets the external GUID of the person who created the interaction.
        /// </summary>
        public Guid CreatedBy { get; set; }
    }
}

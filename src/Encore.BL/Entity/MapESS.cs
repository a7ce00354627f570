using System.Collections.Generic;
using Encore.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Maps an ESS data container (its answers) onto Encore's ESSData and checks it.
    /// </summary>
    public class MapESS : MapQuestionnaire<ESSData>
    {
        public MapESS()
            : base("ESS")
        {
        }

        public ESSDT ESSContainer { get; set; }

        protected override List<ShortFOSQQuestionDT> ContainerQuestions
        {
            get { return ESSContainer == null ? null : ESSContainer.Questions; }
        }
    }
}

using System.Collections.Generic;
using Encore.DataContainers;
using Encore.EDI.DataContainers.Types.Interaction;

namespace Encore.BL.Entity
{
    /// <summary>
    /// Maps a FOSQ data container (its answers) onto Encore's FOSQData and checks it.
    /// </summary>
    public class MapFOSQ : MapQuestionnaire<FOSQData>
    {
        public MapFOSQ()
            : base("FOSQ")
        {
        }

        public FOSQDT FOSQContainer { get; set; }

        protected override List<ShortFOSQQuestionDT> ContainerQuestions
        {
            get { return FOSQContainer == null ? null : FOSQContainer.Questions; }
        }
    }
}

namespace Encore.EDI.DataContainers.Types.Interaction
{
    /// <summary>
    /// One answered question of a short FOSQ.
    /// </summary>
    public class ShortFOSQQuestionDT
    {
        public int QuestionNumber { get; set; }
        public int Answer { get; set; }
    }
}

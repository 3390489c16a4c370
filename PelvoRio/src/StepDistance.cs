namespace PelvoRio
{
    /// <summary>
    /// Same shape as LegDistance, but a separate type; editing one leaves the other unchanged.
    /// </summary>
    public class StepDistance
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}

namespace PelvoRio
{
    /// <summary>
    /// Same shape as Distance1, but a separate type; editing one leaves the other unchanged.
    /// </summary>
    public class Distance2
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}

namespace PelvoRio
{
    /// <summary>
    /// One search radius choice: Text is shown in the picker, Value is sent as the distance.
    /// </summary>
    public class Miles
    {
        public string Text { get; set; }
        public double Value { get; set; }
    }
}

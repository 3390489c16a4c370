namespace PelvoRio
{
    /// <summary>
    /// One title choice (Mr., Mrs., ...): Text is shown, Value is stored on the user.
    /// </summary>
    public class Title
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}

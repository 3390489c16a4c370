namespace PelvoRio
{
    /// <summary>
    /// One gender choice: Text is shown, Value is stored on the user.
    /// </summary>
    public class Gender
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}

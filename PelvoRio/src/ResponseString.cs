namespace PelvoRio
{
    /// <summary>
    /// A reply that only carries a message for the user.
    /// </summary>
    public class ResponseString
    {
        public string Message { get; set; }
    }
}

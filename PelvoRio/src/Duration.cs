/*
 * Carries a string text and an int value, each set independently.
 */
namespace PelvoRio
{
    public class Duration
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}

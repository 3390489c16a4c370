/*
 * Pairs a text string with an int value, neither checked against the other.
 */
namespace PelvoRio
{
    public class LegDistance
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}

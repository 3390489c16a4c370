/*
 * Pairs a text string with an int value, separate from Duration.
 */
namespace PelvoRio
{
    public class StepDuration
    {
        public string text { get; set; }
        public int value { get; set; }
    }
}

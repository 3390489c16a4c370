namespace PelvoRio
{
    /// <summary>
    /// One instruction of a leg; maneuver is one of the codes listed in Maneuver, or empty.
    /// </summary>
    public class Step
    {
        public string maneuver { get; set; }
        public string html_instructions { get; set; }
        public StepDistance distance { get; set; }
        public StepDuration duration { get; set; }
        public StepStartLocation start_location { get; set; }
        public StepEndLocation end_location { get; set; }
    }
}

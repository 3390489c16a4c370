namespace PelvoRio
{
    /// <summary>
    /// One instruction of a leg; maneuver is one of the codes listed in Maneuver, or empty.
    /// </summary>
    public class Step
    {
        public string maneuver { get; set; }
        public string html_instructions { get; set; }
        public Distance2 distance { get; set; }
        public Duration2 duration { get; set; }
        public StartLocation2 start_location { get; set; }
        public EndLocation2 end_location { get; set; }
    }
}

/*
 * Holds a rectangle as two corner objects, northeast and southwest.
 */
namespace PelvoRio
{
    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }
}

// Stand-in for the device's app-icon badge plugin (PelvoRio.CrossBadge): the badge count is kept.
namespace PelvoRio.CrossBadge
{
    public class BadgeImplementation
    {
        /// <summary>
        /// The number on the app icon.
        /// </summary>
        public int Count { get; private set; }

        public void SetBadge(int count)
        {
            Count = count;
        }
    }

    public static class CrossBadge
    {
        public static BadgeImplementation Current { get; } = new BadgeImplementation();
    }
}

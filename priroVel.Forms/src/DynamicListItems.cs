/*
 * Plain data holder pairing a name and label with a subscription flag.
 */
namespace priroVel.Forms
{
    public class DynamicListItems
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool IsSubscribed { get; set; }

        public DynamicListItems()
        {
        }
    }
}

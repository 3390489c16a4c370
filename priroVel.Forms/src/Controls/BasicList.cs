/*
 * Subclasses DynamicListView with object as the item type, adding no behavior.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    public class BasicList : DynamicListView<object>
    {
        public BasicList()
        {
        }
    }
}

using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A ListView of items of type T.
    /// </summary>
    public class DynamicListView<T> : ListView
    {
        public DynamicListView()
        {
        }
    }
}

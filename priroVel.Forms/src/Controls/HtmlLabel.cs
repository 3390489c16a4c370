using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// A Label whose Text is HTML; the platform renderer draws the markup and its links.
    /// </summary>
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
        }
    }
}

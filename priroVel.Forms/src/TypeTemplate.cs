/*
 * Grid whose children load from the XAML tied to this type during construction; the second
 * constructor also makes the given item its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace priroVel.Forms
{
    [XamlFilePath("Layout/GridLayout/TypeTemplate.xaml")]
    public class TypeTemplate : Grid
    {
        public TypeTemplate()
        {
            InitializeComponent();
        }

        public TypeTemplate(object item)
        {
            InitializeComponent();
            // Set after loading, so bindings declared in the XAML resolve against the item.
            this.BindingContext = item;
        }

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(TypeTemplate));
        }
    }


}

/*
 * Toolbar item with a bindable SetToolBarItemRightSide flag that defaults to true and binds
 * two-way; nothing here reads the flag.
 */
using Xamarin.Forms;

namespace priroVel.Forms.Pages
{
    public class CustomeToolbarItem:ToolbarItem
    {
       public bool SetToolBarItemRightSide
        {
            get { return (bool)GetValue(SetToolBarItemRightSideProperty); }
            set { SetValue(SetToolBarItemRightSideProperty, value); }
        }


        public static readonly BindableProperty SetToolBarItemRightSideProperty =
            BindableProperty.Create<CustomeToolbarItem, bool>(
                p => p.SetToolBarItemRightSide
                , true // default value
                , BindingMode.TwoWay);
    }

}

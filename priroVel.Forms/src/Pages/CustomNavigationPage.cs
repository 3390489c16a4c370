/*
 * Navigation page extended with bindable bar settings (background image name, subtitle, app-icon
 * and subtitle flags) and a title-tap event. Each CLR property only reads or writes its
 * BindableProperty, so values from code, styles or bindings share one store. Nothing here acts on
 * these values, and subscribers to TapOnTitle hear of a tap only when some code calls
 * InvokeTapOnTitle.
 */
using System;
using Xamarin.Forms;

namespace priroVel.Forms.Pages
{
    public class CustomNavigationPage : NavigationPage
    {
        #region "Properties and Data Bound properties"

        /// <summary>
        /// TwoWay lets a binding on the image name push changes back to its source; the default is
        /// null.
        /// </summary>
        public static readonly BindableProperty BarBackgroundImageProperty =
            BindableProperty.Create<CustomNavigationPage, string>(
                p => p.BarBackgroundImage
                , default(string) // default value
                , BindingMode.TwoWay);

        /// <summary>
        /// The subtitle defaults to an empty string, not null, and binds one way only.
        /// </summary>
        public static readonly BindableProperty SubTitleProperty =
            BindableProperty.Create<CustomNavigationPage, string>(
                p => p.SubTitle
                , string.Empty // default value
                , BindingMode.OneWay);

        public static readonly BindableProperty ShowAppIconProperty =
            BindableProperty.Create<CustomNavigationPage, bool>(
                p => p.ShowAppIcon
                , false // default value
                , BindingMode.OneWay);

        public static readonly BindableProperty ShowSubTitleProperty =
            BindableProperty.Create<CustomNavigationPage, bool>(
                p => p.ShowSubTitle
                , false // default value
                , BindingMode.OneWay);



        public bool ShowSubTitle
        {
            get { return (bool)GetValue(ShowSubTitleProperty); }
            set { SetValue(ShowSubTitleProperty, value); }
        }

        public bool ShowAppIcon
        {
            get { return (bool)GetValue(ShowAppIconProperty); }
            set { SetValue(ShowAppIconProperty, value); }
        }



        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        public string BarBackgroundImage
        {
            get { return (string)GetValue(BarBackgroundImageProperty); }
            set { SetValue(BarBackgroundImageProperty, value); }
        }

        #endregion


        public event EventHandler TapOnTitle;
        public CustomNavigationPage(Page page) : base(page)
        {
            this.IsBusy = false;
        }

        public void InvokeTapOnTitle()
        {
            // The null-conditional call turns a tap with no subscribers into a no-op.
            TapOnTitle?.Invoke(this, new EventArgs());
        }
    }


}

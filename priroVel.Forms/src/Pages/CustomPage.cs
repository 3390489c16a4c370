/*
 * Content page carrying bindable bar settings (colours, image name, subtitle, icon and subtitle
 * flags) and a page orientation, plus a title-tap event raised through InvokeTapOnTitle. On
 * Android it overrides the back button so that a lone press shows a toast and only a second press
 * within 300 ms reaches the base handling; other platforms go straight to the base. The press
 * timing lives in per-instance fields, so each page keeps its own window.
 */
using System;

using Xamarin.Forms;
namespace priroVel.Forms.Pages
{
    public class CustomPage : ContentPage
    {
        #region "Properties and Data Bound properties"


        /// <summary>
        /// Orientation defaults to UnDefined; this class only stores the value and never acts on
        /// it.
        /// </summary>
        public static readonly BindableProperty PageOrientationProperty =
            BindableProperty.Create<CustomPage, PageOrientation>(
                p => p.PageOrientation
                , Pages.PageOrientation.UnDefined // default value
                , BindingMode.TwoWay);

        public static readonly BindableProperty BarBackgroundImageProperty =
           BindableProperty.Create<CustomPage, string>(
               p => p.BarBackgroundImage
               , default(string) // default value
               , BindingMode.TwoWay);

        public static readonly BindableProperty SubTitleProperty =
            BindableProperty.Create<CustomPage, string>(
                p => p.SubTitle
                , string.Empty // default value
                , BindingMode.OneWay);

        public static readonly BindableProperty ShowAppIconProperty =
            BindableProperty.Create<CustomPage, bool>(
                p => p.ShowAppIcon
                , false // default value
                , BindingMode.OneWay);

        public static readonly BindableProperty ShowSubTitleProperty =
            BindableProperty.Create<CustomPage, bool>(
                p => p.ShowSubTitle
                , false // default value
                , BindingMode.OneWay);

        /// <summary>
        /// Both bar colours, background and text, default to white and bind two-way.
        /// </summary>
        public static readonly BindableProperty BarBackgroundColorProperty =
            BindableProperty.Create < CustomPage, Color>(
                p => p.BarBackgroundColor
                , Color.White // default value
                , BindingMode.TwoWay);

        public static readonly BindableProperty BarTextColorProperty =
            BindableProperty.Create<CustomPage, Color>(
                p => p.BarTextColor
                , Color.White // default value
                , BindingMode.TwoWay);

        public Color BarBackgroundColor
        {
            get { return (Color)GetValue(BarBackgroundColorProperty); }
            set { SetValue(BarBackgroundColorProperty, value); }
        }

        public Color BarTextColor
        {
            get { return (Color)GetValue(BarTextColorProperty); }
            set { SetValue(BarTextColorProperty, value); }
        }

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
        public CustomPage()
        {
            this.IsBusy = false;
        }


       public  PageOrientation PageOrientation { 
            get { return (PageOrientation) GetValue(PageOrientationProperty); } 
            set { SetValue(PageOrientationProperty, value); } }

        /// <summary>
        /// Window, in milliseconds, within which a second back press is passed on.
        /// </summary>
        long doublePressInterval_ms= 300;
        /// <summary>
        /// Starts at construction time, so a back press within 300 ms of creating the page already
        /// counts as the second press.
        /// </summary>
        DateTime lastPressTime = DateTime.Now;

        protected override bool OnBackButtonPressed()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                //handle one quick pattern on the page ..other wise do not handle any pattern
                //do not apply any forceful exit on the app

                DateTime now = DateTime.Now;

                // Example: presses at 0 and 250 ms give 250 <= 300, so the second reaches the base
                // handler; a gap of 400 ms shows the toast again instead.
                var millisecond = (now - lastPressTime).TotalMilliseconds;
                if (( millisecond)<= doublePressInterval_ms)
                {
                    // The timestamp is reset on both branches, so each press opens a fresh window
                    // measured from itself.
                    lastPressTime = now;
                    return base.OnBackButtonPressed();
                }
                else
                {
                    // The toast comes from the IToastText implementation registered with
                    // DependencyService; returning true marks the press as handled so the page
                    // stays open.
                    Xamarin.Forms.DependencyService.Get<IToastText>().ShowToastText("Press Twice to Exit activity");
                    lastPressTime = now;
                    return true;
                }



            }
            return base.OnBackButtonPressed();
        }


        public void InvokeTapOnTitle()
        {
            // As on the navigation page, with no subscribers this does nothing.
            TapOnTitle?.Invoke(this, new EventArgs());
        }

    }


}

/*
 * Extends ScrollView with a public ScrolledState field and a Scrolled event that is raised only
 * when InvokeOnScrolled is called.
 */
using System;
using Xamarin.Forms;

namespace priroVel.Forms.Controls
{
    public class CustomScroll : ScrollView
    {
        public ScrolledState ScrolledState;

        public delegate void ScolledDelegate(object sender, EventArgs<ScrolledState> e);

        public event ScolledDelegate Scrolled;

        public CustomScroll()
        {
        }

        /// <summary>
        /// Sends the field's current value, so set ScrolledState before calling.
        /// </summary>
        public void InvokeOnScrolled()
        {
            Scrolled?.Invoke(this, new EventArgs<ScrolledState>(ScrolledState));
        }
    }
}

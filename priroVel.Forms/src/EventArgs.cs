/*
 * Event arguments carrying one typed value, set only through the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace priroVel.Forms
{
    public class EventArgs<T> : EventArgs {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}

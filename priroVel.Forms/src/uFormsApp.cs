/*
 * Class with an empty constructor and an empty static Init.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace priroVel.Forms
{
    public class uFormsApp
    {
        public uFormsApp()
        {
        }

        public static void Init()
        {
        }
    }
}

/*
 * Empty generic class with only a parameterless constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace priroVel.Forms
{
    public class Lis<T> {
        public Lis()
        {
        }
    }

}

/*
 * Empty class with nothing but a parameterless constructor.
 */
namespace priroVel.Forms
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}

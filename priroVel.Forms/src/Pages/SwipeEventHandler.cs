/*
 * Declares two parameterless void delegate types, one each for left and right swipes.
 */
namespace priroVel.Forms.Pages
{
    public delegate void SwipeLeftEventHandler();
    public delegate void SwipeRightEventHandler();
}

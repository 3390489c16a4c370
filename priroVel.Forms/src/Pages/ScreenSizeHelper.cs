/*
 * Two public static doubles, zero until assigned, shared by every caller in the process.
 */
namespace priroVel.Forms.Pages
{
    public static class ScreenSizeHelper
    {

        public static double ScreenWidth;
        public static double ScreenHeight;
    }

}

namespace priroVel.Forms.Pages
{
    /// <summary>
    /// Shows a short platform message; implemented by the platform and fetched through
    /// DependencyService.
    /// </summary>
    public interface IToastText
    {
        void ShowToastText(string message, ToastLength length = ToastLength.Short);
    }
}

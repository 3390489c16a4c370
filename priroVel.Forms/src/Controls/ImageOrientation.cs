namespace priroVel.Forms.Controls
{
    /// <summary>
    /// Where an ImageButton's image sits relative to its text.
    /// </summary>
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageToRight,
        ImageOnTop
    }
}

namespace priroVel.Forms.Controls
{
    /// <summary>
    /// The side of a LoginEntry its image sits on.
    /// </summary>
    public enum ImageMode
    {
        Left,
        Right
    }
}

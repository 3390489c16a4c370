namespace priroVel.Forms.Controls
{
    /// <summary>
    /// The platform's own border of an entry: Default keeps it, None removes it.
    /// </summary>
    public enum BorderStyle
    {
        Default,
        None
    }
}

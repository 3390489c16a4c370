namespace priroVel.Forms.Controls
{
    /// <summary>
    /// The keyboard a LoginEntry asks for; Phone and Telephone, Number and Numeric are the same
    /// keyboard under two names.
    /// </summary>
    public enum KeyBoardType
    {
        Default,
        Email,
        Numeric,
        Number,
        Telephone,
        Phone
    }
}

namespace priroVel.Forms.Pages
{
    /// <summary>
    /// The orientation a page asks for; UnDefined leaves it to the device.
    /// </summary>
    public enum PageOrientation
    {
        UnDefined,
        Portrait,
        Landscape
    }
}

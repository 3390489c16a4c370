namespace priroVel.Forms.Controls
{
    /// <summary>
    /// Where a scroll is, as CustomScroll reports it.
    /// </summary>
    public enum ScrolledState
    {
        Idle,
        Scrolling,
        Ended
    }
}

namespace priroVel.Forms.Pages
{
    public enum ToastLength
    {
        Short,
        Long
    }
}

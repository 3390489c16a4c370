namespace PelvoRio
{
    /// <summary>
    /// The settings tab shown; SettingsView's triggers compare the values 0, 1 and 2, so keep the
    /// order.
    /// </summary>
    public enum SettingsViewEnum
    {
        MyProfile = 0,
        CardDetails = 1,
        ChangePassword = 2
    }
}

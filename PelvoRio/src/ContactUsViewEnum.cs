namespace PelvoRio
{
    /// <summary>
    /// Which contact form is sent.
    /// </summary>
    public enum ContactUsViewEnum
    {
        ReportAppIssue,
        EnquiryByFuelCard
    }
}

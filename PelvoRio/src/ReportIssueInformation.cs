/*
 * Holds a report-issue form's issue text on top of the contact fields from ContactInformationBase.
 * ClearValue resets every field to an empty string, not to null.
 */
namespace PelvoRio
{
    public class ReportIssueInformation : ContactInformationBase
    {
        private string _IssueDetail = string.Empty;
        public string IssueDetail
        {
            get { return _IssueDetail; }
            set
            {
                _IssueDetail = value;
                // Calls OnPropertyChanged after each store, as the base's other fields do.
                OnPropertyChanged("IssueDetail");
            }
        }


        public void ClearValue()
        {
            Name = "";
            Telephone = "";
            Email = "";
            IssueDetail = "";
        }
    }
}

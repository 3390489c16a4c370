using System.Linq;
using System.Text.RegularExpressions;

namespace PelvoRio
{
    /// <summary>
    /// Valid for a phone number of 10 to 15 digits, spaces allowed, with an optional leading +
    /// (e.g. "07700 900123" or "+44 7700 900123").
    /// </summary>
    public class PhoneNumberValidatorBehaviour : ValidatorBehaviour
    {
        private static readonly Regex PhoneRegex = new Regex(@"^\+?[0-9 ]+$");

        protected override bool IsTextValid(string text)
        {
            int digits = text.Count(char.IsDigit);
            return PhoneRegex.IsMatch(text.Trim()) && digits >= 10 && digits <= 15;
        }
    }
}

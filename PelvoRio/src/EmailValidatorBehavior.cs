using System.Text.RegularExpressions;

namespace PelvoRio
{
    /// <summary>
    /// Valid when the entry holds one e-mail address: name@domain.tld, without spaces.
    /// </summary>
    public class EmailValidatorBehavior : ValidatorBehaviour
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        protected override bool IsTextValid(string text)
        {
            return EmailRegex.IsMatch(text);
        }
    }
}

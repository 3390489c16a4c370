namespace PelvoRio
{
    /// <summary>
    /// Valid when the password has at least MinimumLength characters (the forms say "at least 6").
    /// </summary>
    public class PasswordValidatorBehaviour : ValidatorBehaviour
    {
        /// <summary>
        /// The shortest password allowed.
        /// </summary>
        public int MinimumLength { get; set; } = 6;

        protected override bool IsTextValid(string text)
        {
            return text.Length >= MinimumLength;
        }
    }
}

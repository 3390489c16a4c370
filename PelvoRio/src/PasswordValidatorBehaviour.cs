namespace PelvoRio
{
    /// <summary>
    /// Valid when the password has at least MaximuLength characters (the forms say "at least 6").
    /// </summary>
    public class PasswordValidatorBehaviour : ValidatorBehaviour
    {
        /// <summary>
        /// The shortest password allowed, despite the name.
        /// </summary>
        public int MaximuLength { get; set; } = 6;

        protected override bool IsTextValid(string text)
        {
            return text.Length >= MaximuLength;
        }
    }
}

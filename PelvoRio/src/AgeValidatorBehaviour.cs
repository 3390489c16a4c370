using System.Linq;

namespace PelvoRio
{
    /// <summary>
    /// Valid for a whole number of at most MaximuLength digits.
    /// </summary>
    public class AgeValidatorBehaviour : ValidatorBehaviour
    {
        public int MaximuLength { get; set; } = 3;

        protected override bool IsTextValid(string text)
        {
            return text.Length <= MaximuLength && text.All(c => c >= '0' && c <= '9');
        }
    }
}

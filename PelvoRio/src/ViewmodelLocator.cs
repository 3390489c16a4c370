/*
 * Hands out one UserDetailsVM through a static property, creating it on the first read and reusing
 * it afterwards.
 */
namespace PelvoRio
{
    public class ViewModelLocator
    {

        private static UserDetailsVM _UserDetailsVM;
        public static UserDetailsVM UserDetailsVM
        {
            get
            {
                if (_UserDetailsVM == null)
                    _UserDetailsVM = new UserDetailsVM();

                return _UserDetailsVM;
            }
        }

        public ViewModelLocator()
        {
        }
    }
}

/*
 * Carries a property name plus a Cancelled flag that handlers can set and the code raising the
 * event can read back afterwards.
 */
using System.ComponentModel;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    public class CancellablePropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Starts false, so a change stays uncancelled unless some handler sets it.
        /// </summary>
        private bool cancelled;
        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
            set
            {
                cancelled = value;
            }
        }

        public CancellablePropertyChangedEventArgs(string name) : base(name)
        {
        }
    }
}

/*
 * A plain List<T> that also stores a Heading string; it raises no change events.
 */
using System.Collections.Generic;

namespace LiveCapture.Utility
{
    public class HeadingObservableCollection<T> : List<T>
    {
        private string _heading;
        public string Heading
        {
            set => _heading = value;
        }
    }
}

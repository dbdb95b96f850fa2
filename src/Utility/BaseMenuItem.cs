/*
 * Abstract base for menu items holding a title and an icon source; each property only writes its
 * private field.
 */
namespace LiveCapture.Utility
{
    public abstract class BaseMenuItem
    {
        private string _title;
        private string _iconSource;

        public string Title
        {
            set => _title = value;
        }
        public string IconSource
        {
            set => _iconSource = value;
        }
    }
}

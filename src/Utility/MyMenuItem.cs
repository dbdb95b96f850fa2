/*
 * Standalone menu item, not derived from BaseMenuItem, that describes an entry by id, title, icon,
 * page name, an Action, a main-page flag and a visibility function.
 */
using System;

namespace LiveCapture.Utility
{
    public class MyMenuItem
    {
        private string _id;
        private string _title;
        private string _iconSource;
        private string _pageName;
        private Action _action;
        private bool _setAsMainPage;
        /// <summary>
        /// Held as a Func&lt;bool&gt;, so any visibility value comes from calling it at that moment
        /// rather than from a fixed flag.
        /// </summary>
        private Func<bool> _isVisibileFunction;

        public string Id
        {
            set => _id = value;
        }

        public string Title
        {
            set => _title = value;
        }

        public string IconSource
        {
            set => _iconSource = value;
        }

        public string PageName
        {
            set => _pageName = value;

        }
        public Action Action
        {
            set => _action = value;

        }
        public bool SetAsMainPage
        {
            set => _setAsMainPage = value;
        }
        public Func<bool> IsVisibileFunction
        {
            set => _isVisibileFunction = value;
        }
    }
}

/*
 * Standalone menu item, not derived from BaseMenuItem, that describes an entry by id, title, icon,
 * page name, an Action, a main-page flag and a visibility function. Without an id of its own, an
 * item is known by its page name.
 */
using System;

namespace LiveCapture.Utility
{
    public class MyMenuItem
    {
        // The names the main menu sets: its icon, its text and the page it opens with parameters.
        public string MenuIconSource { get => IconSource; set => IconSource = value; }
        public string ElementName { get => Title; set => Title = value; }
        public string NavigateTo { get => PageName; set => PageName = value; }
        public Prism.Navigation.NavigationParameters NavigationParameters { get; set; }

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
            get => _id ?? _pageName;
            set => _id = value;
        }

        public string Title
        {
            get => _title;
            set => _title = value;
        }

        public string IconSource
        {
            get => _iconSource;
            set => _iconSource = value;
        }

        public string PageName
        {
            get => _pageName;
            set => _pageName = value;

        }
        public Action Action
        {
            get => _action;
            set => _action = value;

        }
        public bool SetAsMainPage
        {
            get => _setAsMainPage;
            set => _setAsMainPage = value;
        }
        public Func<bool> IsVisibileFunction
        {
            get => _isVisibileFunction;
            set => _isVisibileFunction = value;
        }
    }
}

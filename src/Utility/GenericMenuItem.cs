/*
 * Menu item that adds a target Type, a hide-menu flag and a home-page flag to BaseMenuItem's title
 * and icon, each stored through a setter only.
 */
using System;
using LiveCaptureCommons.Domain;

namespace LiveCapture.Utility
{
    public class GenericMenuItem : BaseMenuItem
    {
        private Type _targetType;
        private bool _hideMenu;
        private bool _isHomePage;

        public Type TargetType
        {
            set => _targetType = value;
        }

        public bool HideMenu
        {
            set => _hideMenu = value;
        }

        public bool IsHomePage
        {
            set => _isHomePage = value;
        }
    }
}

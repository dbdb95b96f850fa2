// Stand-in for Rg.Plugins.Popup (not served here): a popup page type and the stack of popups
// shown over the current page; and for Prism.Plugin.Popups' registration of that stack.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Contracts;

    public class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _stack.Add(page);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_stack.Count > 0) _stack.RemoveAt(_stack.Count - 1);
            return Task.CompletedTask;
        }
    }
}

namespace Prism.Plugin.Popups
{
    using Prism.Ioc;
    using Rg.Plugins.Popup.Contracts;
    using Rg.Plugins.Popup.Services;

    public static class PopupRegistrationExtensions
    {
        /// <summary>Makes the popup stack available from the container.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            return containerRegistry.RegisterInstance<IPopupNavigation>(PopupNavigation.Instance);
        }
    }
}

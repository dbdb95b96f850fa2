// Stand-in for Prism for Xamarin.Forms (not served here): BindableBase, DelegateCommand and
// CompositeCommand, navigation by registered page name with parameters and the Prism
// navigation/lifecycle callbacks, and a PrismApplication whose container is Unity.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);
        void ICommand.Execute(object parameter) => Execute(parameter);
        protected abstract bool CanExecute(object parameter);
        protected abstract void Execute(object parameter);

        /// <summary>Raises CanExecuteChanged whenever the owner reports the named property changed.</summary>
        protected void Observe<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a property whose owner is a constant in the expression is observed here, as
            // with () => Name inside the view model. A nested path such as () => Item.Name, or a
            // property of a captured local, subscribes to nothing, unlike Prism, which observes
            // each step of the path.
            var member = (MemberExpression)propertyExpression.Body;
            if (member.Expression is ConstantExpression owner && owner.Value is INotifyPropertyChanged notifier)
                notifier.PropertyChanged += (s, e) => { if (e.PropertyName == member.Member.Name) RaiseCanExecuteChanged(); };
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => _execute();
        public bool CanExecute() => _canExecute();
        protected override void Execute(object parameter) => Execute();
        protected override bool CanExecute(object parameter) => CanExecute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            Observe(propertyExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true) { }

        /// <summary>
        /// There is no check on T here, unlike Prism, which throws when T is a value type that is
        /// not Nullable.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => _execute(parameter);
        public bool CanExecute(T parameter) => _canExecute(parameter);
        protected override void Execute(object parameter) => Execute((T)parameter);
        protected override bool CanExecute(object parameter) => CanExecute((T)parameter);
    }

    /// <summary>Runs every registered command; can run when all of them can.</summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _commands = new List<ICommand>();
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Registering the same command twice adds it twice, and CanExecuteChanged is not raised on
        /// registration. Prism instead rejects the duplicate and raises CanExecuteChanged.
        /// </summary>
        public void RegisterCommand(ICommand command)
        {
            _commands.Add(command);
            command.CanExecuteChanged += (s, e) => CanExecuteChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Unregistering leaves the CanExecuteChanged handler attached and raises nothing, unlike
        /// Prism, which detaches it and raises CanExecuteChanged.
        /// </summary>
        public void UnregisterCommand(ICommand command) => _commands.Remove(command);
        /// <summary>
        /// With no commands registered this returns true, unlike Prism, which returns false.
        /// </summary>
        public bool CanExecute(object parameter) => _commands.All(c => c.CanExecute(parameter));

        public void Execute(object parameter)
        {
            foreach (var command in _commands.ToList()) command.Execute(parameter);
        }
    }
}

namespace Prism.AppModel
{
    public interface IPageLifecycleAware
    {
        void OnAppearing();
        void OnDisappearing();
    }
}

namespace Prism.Navigation
{
    public interface IDestructible { void Destroy(); }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface INavigationPageOptions { bool ClearNavigationStackOnNavigation { get; } }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }
        int Count { get; }
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
    }

    public class NavigationParameters : Dictionary<string, object>, INavigationParameters
    {
        public NavigationParameters() { }

        /// <summary>Reads "a=1&amp;b=2" into string values.</summary>
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                this[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null;
            }
        }

        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        /// <summary>
        /// Values are cast, not converted, so a query-string value read as int throws
        /// InvalidCastException, whereas Prism converts such values to the requested type.
        /// </summary>
        public T GetValue<T>(string key) => TryGetValue(key, out var value) ? (T)value : default;
    }

    /// <summary>
    /// Only these two modes exist here, while Prism also has Forward and Refresh.
    /// </summary>
    public enum NavigationMode { Back, New }

    public static class INavigationParametersExtensions
    {
        internal const string NavigationModeKey = "__NavigationMode";

        /// <summary>Back when the page is shown again because the one above it was taken off.</summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) =>
            parameters.ContainsKey(NavigationModeKey) ? (NavigationMode)parameters[NavigationModeKey] : NavigationMode.New;
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task<INavigationResult> NavigateAsync(Uri uri);
        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    /// <summary>
    /// Keeps the app's page stack. A path such as "/A/B?x=1" starts a new stack, "../A" takes the
    /// top page off first; each name is looked up among the registered pages, its view model is
    /// made by the container and set as the page's BindingContext, and the view models hear
    /// OnNavigatedFrom/To, OnAppearing/OnDisappearing and Destroy as pages come and go.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;
        private readonly Application _application;
        private readonly List<Page> _stack = new List<Page>();

        public PageNavigationService(IContainerProvider container, Application application)
        {
            _container = container;
            _application = application;
        }

        public IReadOnlyList<Page> Stack => _stack;

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);
        public Task<INavigationResult> NavigateAsync(Uri uri) => NavigateAsync(uri.OriginalString, null, null, true);
        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters) => NavigateAsync(uri.OriginalString, parameters, null, true);

        /// <summary>
        /// useModalNavigation and animated are ignored, and there is no NavigationPage or modal
        /// stack. Each created page goes on one list, and the top one becomes Application.MainPage.
        /// A name without a leading slash adds pages on top of the current stack.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return Run(() =>
            {
                var previous = Top;
                var removed = new List<Page>();
                var segments = name.Split('/');
                if (name.StartsWith("/"))
                {
                    removed.AddRange(_stack);
                    _stack.Clear();
                }
                var added = new List<(Page page, INavigationParameters parameters)>();
                foreach (var segment in segments.Where(s => s.Length > 0))
                {
                    if (segment == "..")
                    {
                        if (_stack.Count > 0) { removed.Add(Top); _stack.RemoveAt(_stack.Count - 1); }
                        continue;
                    }
                    var parts = segment.Split(new[] { '?' }, 2);
                    var pageParameters = new NavigationParameters(parts.Length > 1 ? parts[1] : null);
                    foreach (var pair in parameters ?? new NavigationParameters()) pageParameters[pair.Key] = pair.Value;
                    var page = _container.CreatePage(parts[0]);
                    _stack.Add(page);
                    added.Add((page, pageParameters));
                }
                var lastParameters = added.Count > 0 ? added[added.Count - 1].parameters : parameters ?? new NavigationParameters();
                Leave(previous, lastParameters);
                foreach (var page in removed.Where(p => !_stack.Contains(p))) Destroy(page);
                foreach (var (page, pageParameters) in added) (page.BindingContext as INavigatedAware)?.OnNavigatedTo(pageParameters);
                Show(lastParameters, added.Count == 0);
            });
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            return Run(() =>
            {
                if (_stack.Count < 2) throw new InvalidOperationException("There is no page to go back to.");
                Pop(parameters ?? new NavigationParameters());
            });
        }

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            return Run(() =>
            {
                while (_stack.Count > 1) Pop(parameters ?? new NavigationParameters());
            });
        }

        private Page Top => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

        private void Pop(INavigationParameters parameters)
        {
            var popped = Top;
            _stack.RemoveAt(_stack.Count - 1);
            if (!parameters.ContainsKey(INavigationParametersExtensions.NavigationModeKey)) parameters.Add(INavigationParametersExtensions.NavigationModeKey, NavigationMode.Back);
            Leave(popped, parameters);
            Destroy(popped);
            Show(parameters, true);
        }

        private static void Leave(Page page, INavigationParameters parameters)
        {
            if (page == null) return;
            (page.BindingContext as Prism.AppModel.IPageLifecycleAware)?.OnDisappearing();
            (page.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
        }

        private static void Destroy(Page page) => (page.BindingContext as IDestructible)?.Destroy();

        private void Show(INavigationParameters parameters, bool navigatedTo)
        {
            var top = Top;
            if (top == null) return;
            if (navigatedTo) (top.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
            if (Top != top) return; // the page navigated on by itself
            _application.MainPage = top;
            LiveCapture.StandIns.PhonePlatform.Render(top);
            (top.BindingContext as Prism.AppModel.IPageLifecycleAware)?.OnAppearing();
        }

        /// <summary>
        /// Navigation runs synchronously, so the returned task is already complete. Any failure,
        /// including an unregistered page name, comes back as Success false with the exception
        /// rather than being thrown.
        /// </summary>
        private static Task<INavigationResult> Run(Action navigate)
        {
            try
            {
                navigate();
                return Task.FromResult<INavigationResult>(new NavigationResult { Success = true });
            }
            catch (Exception ex)
            {
                return Task.FromResult<INavigationResult>(new NavigationResult { Success = false, Exception = ex });
            }
        }
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
        object Resolve(Type type);
        Page CreatePage(string name);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance<T>(T instance);
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;
    }

    /// <summary>Both sides of the container, on Unity.</summary>
    public class UnityContainerExtension : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<string, (Type view, Type viewModel)> _pages = new Dictionary<string, (Type, Type)>();

        public IUnityContainer Instance { get; } = new UnityContainer();

        public T Resolve<T>() => Instance.Resolve<T>();
        public object Resolve(Type type) => Instance.Resolve(type);

        public IContainerRegistry RegisterInstance<T>(T instance) { Instance.RegisterInstance(instance); return this; }
        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom { Instance.RegisterSingleton<TFrom, TTo>(); return this; }
        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom { Instance.RegisterType<TFrom, TTo>(); return this; }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            // With no view model type, the page's BindingContext is left as the page sets it,
            // unlike Prism, which by default finds a view model by naming convention.
            _pages[name ?? typeof(TView).Name] = (typeof(TView), null);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            _pages[name ?? typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
            return this;
        }

        public Page CreatePage(string name)
        {
            if (!_pages.TryGetValue(name, out var registration))
                throw new KeyNotFoundException($"No page is registered for navigation under '{name}'.");
            var page = (Page)Instance.Resolve(registration.view);
            if (registration.viewModel != null) page.BindingContext = Instance.Resolve(registration.viewModel);
            return page;
        }
    }
}

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        public IContainerProvider Container { get; private set; }
        protected INavigationService NavigationService { get; private set; }

        protected PrismApplicationBase()
        {
            var container = new UnityContainerExtension();
            Container = container;
            // One navigation service is shared by all pages and registered as a single instance,
            // unlike Prism, which gives each page its own. Besides this service and the container,
            // nothing else is registered before RegisterTypes runs.
            NavigationService = new PageNavigationService(container, this);
            container.RegisterInstance(NavigationService);
            container.RegisterInstance<IContainerProvider>(container);
            RegisterTypes(container);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);
        protected abstract void OnInitialized();
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase { }
}

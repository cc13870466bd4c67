// Stand-in for Android.Views, Android.Views.InputMethods, Android.Widget and Android.Text (Mono.Android): window and keyboard calls are recorded, nothing is drawn.
using Android.Content;
using Android.OS;

namespace Android.Views
{
    public enum SystemUiFlags
    {
        HideNavigation = 2,
        Fullscreen = 4,
        LayoutStable = 256,
        LayoutHideNavigation = 512,
        LayoutFullscreen = 1024,
        ImmersiveSticky = 4096
    }

    public enum StatusBarVisibility
    {
        Visible = 0
    }

    [System.Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 1024,
        ForceNotFullscreen = 2048
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public View DecorView { get; } = new View(Android.App.Application.Context);

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }
    }

    public class View
    {
        sealed class WindowBinder : IBinder
        {
        }

        static readonly IBinder s_windowToken = new WindowBinder();

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public IBinder WindowToken => s_windowToken;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public bool IsFocused { get; private set; }

        /// <summary>
        /// Always succeeds here without unfocusing other views, whereas Android returns false for a
        /// view that cannot take focus and unfocuses the view that had it.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        public void ClearFocus()
        {
            IsFocused = false;
        }

        public class SystemUiVisibilityChangeEventArgs : System.EventArgs
        {
            public StatusBarVisibility Visibility { get; set; }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags
    {
        Forced = 2
    }

    [System.Flags]
    public enum HideSoftInputFlags
    {
        ImplicitOnly = 1
    }

    // One soft keyboard per phone: it records whether it is shown.
    public class InputMethodManager
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        public bool IsShown { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsShown = true;
            return true;
        }

        /// <summary>
        /// The token and flags are ignored, so ImplicitOnly still hides a keyboard shown with
        /// Forced, which Android would leave on screen.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            bool wasShown = IsShown;
            IsShown = false;
            return wasShown;
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public Android.Text.InputTypes InputType { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }
}

namespace Android.Text
{
    public enum InputTypes
    {
        Null = 0
    }
}

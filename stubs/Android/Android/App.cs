// Stand-in for Android.App (Mono.Android): [Activity], the activity with its lifecycle and results, the application context.
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        bool _finishing;
        bool _stopped;

        public Window Window { get; } = new Window();

        /// <summary>
        /// Always null in this stub, whereas Android returns the view in this activity's window
        /// that currently has focus, or null when none does.
        /// </summary>
        public View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        // Every permission is granted; the answer comes later on the main thread, as from the system dialog.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Looper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            TextScreen.StartActivityForResult(this, intent, requestCode);
        }

        public void Finish()
        {
            if (_finishing)
            {
                return;
            }
            _finishing = true;
            Looper.Post(() =>
            {
                SendStop();
                TextScreen.End("the app is closed", 0);
            });
        }

        /// <summary>
        /// Only this activity finishes here, whereas Android also finishes the activities below it
        /// in the same task that share its affinity.
        /// </summary>
        public void FinishAffinity()
        {
            Finish();
        }

        internal void SendStart()
        {
            OnStart();
            OnWindowFocusChanged(true);
        }

        // Another activity covers this one.
        internal void SendStop()
        {
            if (!_stopped)
            {
                _stopped = true;
                OnStop();
            }
        }

        // Back from the other activity: it starts again, then gets the result.
        internal void SendActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (_stopped)
            {
                _stopped = false;
                OnRestart();
                OnStart();
            }
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}

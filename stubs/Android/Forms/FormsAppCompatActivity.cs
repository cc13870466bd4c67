// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: lifecycle into the Application's start, sleep and resume, LoadApplication shows the app on the text screen, back goes to the pages.
using System;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.Core.App.ComponentActivity
    {
        Application _application;
        bool _justCreated;

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            // Unlike Xamarin.Forms, which builds native renderers inside the activity, this stub
            // hands the app to the text screen.
            TextScreen.Show(this, application);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _justCreated = true;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_justCreated)
            {
                _justCreated = false;
                _application?.SendStart();
            }
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            _application?.SendResume();
        }

        protected override async void OnStop()
        {
            base.OnStop();
            if (_application != null)
            {
                await _application.SendSleepAsync();
            }
        }

        public override void OnBackPressed()
        {
            if (!TextScreen.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }
}

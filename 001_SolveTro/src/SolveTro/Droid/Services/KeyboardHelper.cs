/*
 * Hides the soft keyboard for shared code through IKeyboardHelper. When Forms.Context is an
 * Activity and the input method service is available, it hides input for the focused view's window
 * and clears focus from the decor view.
 */
using System;

using SolveTro.Contracts.Data;

using Xamarin.Forms;

[assembly: Dependency(typeof(SolveTro.Droid.Services.KeyboardHelper))]

namespace SolveTro.Droid.Services
{
    public class KeyboardHelper : IKeyboardHelper
    {
        [Obsolete]
        public void HideKeyboard()
        {
            var view = Forms.Context;
            var manager = view.GetSystemService(Android.Content.Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (manager != null && view is Android.App.Activity)
            {
                var activity = view as Android.App.Activity;

                var token = (view as Android.App.Activity).CurrentFocus?.WindowToken;
                manager.HideSoftInputFromWindow(token, 0);
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}

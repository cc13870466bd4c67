/*
 * Android renderer for SoftkeyboardDisabledEntry, registered through ExportRenderer, that lets
 * callers show or hide the soft keyboard for the native entry. ShowKeyboard focuses the control
 * and forces the keyboard open. HideKeyboard sets the input type to Null and then hides the
 * keyboard. A private handler hides the keyboard when the IsFocused property is about to change.
 */
using System;

using Android.Text;
using Android.Views.InputMethods;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SolveTro.ControlUI.SoftkeyboardDisabledEntry), typeof(SolveTro.Droid.ControlUI.SoftkeyboardDisabledEntryRenderer))]

namespace SolveTro.Droid.ControlUI
{
    [Obsolete]
    public class SoftkeyboardDisabledEntryRenderer : EntryRenderer
    {

        private void OnPropertyChanging(object sender, PropertyChangingEventArgs propertyChangingEventArgs)
        {
            // Any exception from the service lookup or the hide call is swallowed, so a focus
            // change does not raise an error from this handler.
            try
            {
                if (propertyChangingEventArgs.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
                {
                    var inputMethodManager = (InputMethodManager)Context.GetSystemService(Android.Content.Context.InputMethodService);
                    inputMethodManager.HideSoftInputFromWindow(Control.WindowToken, 0);
                }
            }
            catch (Exception)
            {

            }
        }

        public void ShowKeyboard()
        {
            // ShowSoftInput acts on the focused view, so focus is requested before the keyboard is
            // shown.
            Control.RequestFocus();
            var inputMethodManager = Control.Context.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
            inputMethodManager.ShowSoftInput(Control, ShowFlags.Forced); // Need to use ShowFlags.Forced so it's guaranteed to display
        }
        public void HideKeyboard()
        {
            // The input type stays Null after this call, and ShowKeyboard does not restore it.
            Control.InputType = InputTypes.Null;
            var inputMethodManager = (InputMethodManager)Control.Context.GetSystemService(Android.Content.Context.InputMethodService);
            // No flags, so the keyboard that ShowKeyboard forced open is hidden too.
            inputMethodManager.HideSoftInputFromWindow(Control.WindowToken, 0);
        }
    }
}

// Stand-in for Rg.Plugins.Popup (shared part): popup pages and the stack of popups shown above the current page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static PopupNavigationImpl Instance { get; } = new PopupNavigationImpl();
    }

    public class PopupNavigationImpl
    {
        private readonly List<PopupPage> popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (popupStack) return popupStack.ToList(); }
        }

        /// <summary>
        /// The animate argument is ignored in this stub, as it is in RemovePageAsync, whereas
        /// Rg.Plugins.Popup plays the page's appearing or disappearing animation when it is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (popupStack)
            {
                if (popupStack.Contains(page))
                {
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                }
                popupStack.Add(page);
            }
            return Device.InvokeOnMainThreadAsync(() =>
            {
                page.Parent = Application.Current?.MainPage;
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return RemovePageAsync(PopupStack.LastOrDefault() ?? throw new InvalidOperationException("No Page in PopupStack"), animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (popupStack)
            {
                if (!popupStack.Remove(page))
                {
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
            }
            return Device.InvokeOnMainThreadAsync(() =>
            {
                page.SendDisappearing();
                page.Parent = null;
            });
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// This class is empty in this stub, whereas Rg.Plugins.Popup defines PushPopupAsync and its
    /// other INavigation extension methods here.
    /// </summary>
    public static class NavigationExtension
    {
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
    }
}

/*
 * Drives Xamarin.Forms navigation from view-model types. The navigate and push methods build a
 * page with CreatePage, then either push it or make it the root on the main thread. After that
 * they call the view model's InitializeAsync with the parameter. Pop and stack-editing methods act
 * on Application.Current.MainPage.Navigation, which is read afresh on each access, so they always
 * follow the current MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SolveTro.Bootstrap;
using SolveTro.Contracts.General;
using SolveTro.ViewModels;
using SolveTro.ViewModels.Base;
using SolveTro.Views;
using Xamarin.Forms;

namespace SolveTro.Services.General
{
    /// <summary>
    /// Finds the page of a view model by name (SolveTro.ViewModels.XViewModel shows
    /// SolveTro.Views.XView) and runs the view model's InitializeAsync with the parameter.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public IReadOnlyList<Page> NavigationStack => Navigation.NavigationStack;

        /// <summary>
        /// The navigation stack is looked up each time rather than cached, because NavigateToAsync
        /// can replace MainPage with a new NavigationPage.
        /// </summary>
        private INavigation Navigation => Application.Current.MainPage.Navigation;

        public Task InitializeAsync()
        {
            return NavigateToAsync<MainViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return NavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                Page page = CreatePage(viewModelType);
                // A MainView, or a MainPage that is not a NavigationPage, becomes the root of a
                // new NavigationPage, and the old stack is discarded. Any other page is pushed
                // onto the existing stack.
                if (page is MainView || !(Application.Current.MainPage is NavigationPage))
                {
                    Application.Current.MainPage = new NavigationPage(page);
                }
                else
                {
                    await Navigation.PushAsync(page);
                }
                // InitializeAsync starts only after the page is shown. The returned task includes
                // it, so awaiting navigation also waits for initialization.
                await InitializePage(page, parameter);
            });
        }

        public Task PushAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            // Behaves exactly like NavigateToAsync, so a MainView still replaces the root instead
            // of being pushed.
            return NavigateToAsync(typeof(TViewModel), null);
        }

        public Task PushAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return NavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task PushModalAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return PushModalAsync<TViewModel>(null);
        }

        public Task PushModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                Page page = CreatePage(typeof(TViewModel));
                // The modal page is pushed as it is, without wrapping it in a NavigationPage.
                await Navigation.PushModalAsync(page);
                await InitializePage(page, parameter);
            });
        }

        public Task NavigateBackAsync()
        {
            return PopAsync();
        }

        public Task PopAsync()
        {
            return Device.InvokeOnMainThreadAsync(() => Navigation.PopAsync());
        }

        public Task PopModalAsync()
        {
            return Device.InvokeOnMainThreadAsync(() => Navigation.PopModalAsync());
        }

        public Task PopToRootAsync()
        {
            return Device.InvokeOnMainThreadAsync(() => Navigation.PopToRootAsync());
        }

        public Task ClearBackStack()
        {
            return Device.InvokeOnMainThreadAsync(() =>
            {
                // Removes every page except the top one. With one page Take(0) removes nothing,
                // and an empty stack gives Take(-1), which is also empty. ToList copies the pages
                // first, because RemovePage changes the stack during the loop.
                foreach (var page in Navigation.NavigationStack.Take(Navigation.NavigationStack.Count - 1).ToList())
                {
                    Navigation.RemovePage(page);
                }
            });
        }

        private Page CreatePage(Type viewModelType)
        {
            // For example, SolveTro.ViewModels.MainViewModel becomes SolveTro.Views.MainViewModel,
            // and removing the trailing five characters ("Model") gives SolveTro.Views.MainView.
            // The trim runs unchecked, so a name without that suffix yields a wrong type name, and
            // the lookup below then fails.
            var viewName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            var pageType = viewModelType.Assembly.GetType(viewName.Substring(0, viewName.Length - "Model".Length));
            if (pageType == null)
            {
                throw new Exception("Cannot locate page type for " + viewModelType);
            }
            // The page type needs a public parameterless constructor. A type that does not derive
            // from Page throws InvalidCastException.
            var page = (Page)Activator.CreateInstance(pageType);
            // A page that sets its own BindingContext in its constructor keeps it. Only otherwise
            // is the view model resolved from AppContainer.
            if (page.BindingContext == null)
            {
                page.BindingContext = AppContainer.Resolve(viewModelType);
            }
            return page;
        }

        private Task InitializePage(Page page, object parameter)
        {
            // A BindingContext that is not a ViewModelBase gives a completed task, and nothing is
            // initialized.
            return (page.BindingContext as ViewModelBase)?.InitializeAsync(parameter) ?? Task.CompletedTask;
        }
    }
}

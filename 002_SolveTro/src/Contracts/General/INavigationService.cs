/*
 * Contract for view-model-first navigation in Xamarin.Forms: callers name a ViewModelBase type,
 * optionally with a parameter, instead of a page. It covers pushing and popping on the regular and
 * modal stacks, clearing the back stack, and a read-only view of the pages on the current
 * navigation stack.
 */
using SolveTro.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolveTro.Contracts.General
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        /// <summary>
        /// These Type-based overloads have no compile-time ViewModelBase constraint, unlike the
        /// generic forms.
        /// </summary>
        Task NavigateToAsync(Type viewModelType);
        Task ClearBackStack();
        Task NavigateToAsync(Type viewModelType, object parameter);
        Task NavigateBackAsync();
        Task PushModalAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task PushModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task PushAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task PushAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task PopModalAsync();
        Task PopAsync();
        Task PopToRootAsync();
        IReadOnlyList<Page> NavigationStack { get; }

    }
}

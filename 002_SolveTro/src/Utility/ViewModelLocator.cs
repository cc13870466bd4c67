/*
 * Provides the attached property AutoWireViewModel. When it changes on a view, the handler finds
 * the view model by naming convention, resolves it through AppContainer and sets it as the view's
 * BindingContext. The convention replaces ".Views." with ".ViewModels." in the view's full type
 * name, appends "Model" and looks in the view's own assembly. For example,
 * SolveTro.Views.LoginView maps to SolveTro.ViewModels.LoginViewModel.
 */
using System;
using System.Globalization;
using System.Reflection;
using SolveTro.Bootstrap;
using Xamarin.Forms;

namespace SolveTro.Utility
{
    public class ViewModelLocator
    {
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(ViewModelLocator.AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(ViewModelLocator.AutoWireViewModelProperty, value);
        }

        /// <summary>
        /// Runs on every change of the property and ignores newValue, so setting it back to false
        /// also rewires the view.
        /// </summary>
        static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Element;
            if (view == null)
            {
                return;
            }

            var viewType = view.GetType();
            if (viewType.FullName == null)
            {
                return;
            }
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName);

            var viewModelType = Type.GetType(viewModelName);
            // If no type matches the convention, the handler returns and leaves the existing
            // BindingContext unchanged.
            if (viewModelType == null)
            {
                return;
            }
            var viewModel = AppContainer.Resolve(viewModelType);
            ((BindableObject)view).BindingContext = viewModel;
        }
    }
}

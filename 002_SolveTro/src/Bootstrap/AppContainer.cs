/*
 * Builds one static Autofac container that holds the screen view models and the navigation and
 * dialog services, and exposes it through two Resolve methods. RegisterDependencies must run
 * before either Resolve overload, because both read the static field it sets, and that field is
 * unset until then. View models are registered as their own types, so each Resolve creates a new
 * instance under Autofac's default per-dependency lifetime. The two services can be resolved only
 * through their interfaces.
 */
using Autofac;
using SolveTro.Contracts.Data;
using SolveTro.Contracts.General;
using SolveTro.ViewModels;
using SolveTro.Services.General;

namespace SolveTro.Bootstrap
{
    public class AppContainer
    {
        private static IContainer _container;
        public static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();
            // ViewModel
            builder.RegisterType<SignInViewModel>();
            builder.RegisterType<MainViewModel>();
            builder.RegisterType<TypeOrderViewModel>();
            builder.RegisterType<MenuViewModel>();
            builder.RegisterType<MenuDeliveryViewModel>();
            builder.RegisterType<GetMenuViewModel>();
            builder.RegisterType<ForceModifierViewModel>();
            builder.RegisterType<PaymentViewModel>();
            builder.RegisterType<PaymentDeliveryViewModel>();
            builder.RegisterType<UpdateUserViewModel>();
            builder.RegisterType<OrderHistoryViewModel>();
            builder.RegisterType<AboutViewModel>();
            builder.RegisterType<ScanQRCodeViewModel>();
            builder.RegisterType<MenuFromTableViewModel>();
            builder.RegisterType<PaymentOrderErrorViewModel>();
            builder.RegisterType<ResetPasswordViewModel>();
            builder.RegisterType<RecentOrdersViewModel>();
            builder.RegisterType<PaymentFromTableViewModel>();
            //  Service
            builder.RegisterType<NavigationService>().As<INavigationService>();
            builder.RegisterType<DialogService>().As<IDialogService>();
            // Build fixes the registrations; calling RegisterDependencies again replaces the
            // stored container and does not add to it.
            _container = builder.Build();
        }

        public static object Resolve(System.Type typeName)
        {
            return _container.Resolve(typeName);
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}

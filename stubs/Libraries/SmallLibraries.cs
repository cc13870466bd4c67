// Stand-ins for Xamarin.Auth, Acr.UserDialogs, Prism and Plugin.LatestVersion: the types the code names, and one type for each namespace it only imports.
namespace Xamarin.Auth
{
    public class OAuth2Authenticator
    {
    }
}

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static void Init(object activity)
        {
        }
    }
}

namespace Prism.Commands
{
    public class DelegateCommand
    {
    }
}

namespace Prism.Events
{
    public class EventAggregator
    {
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
    }
}

namespace Prism.Mvvm
{
    public class BindableBase
    {
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters
    {
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
    }
}

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
    }
}

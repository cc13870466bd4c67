/*
 * Contract for reading the app's version, build, name and bundle id, and for showing or hiding the
 * status bar.
 */
namespace SolveTro.Contracts.Data
{
    public interface IAppService
    {
        string GetVersionNumber();

        string GetBuildNumber();

        string GetNameOfApp();

        string GetBundleId();

        void StatusbarVisiblity(bool bShow);
    }
}

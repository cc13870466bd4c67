/*
 * Lists screen modes numbered 0 to 7 in declaration order; MainViewModel keeps the current one as
 * an int.
 */
namespace SolveTro.Utility
{
    public enum CurrentModeViewMainPage
    {
        MainPage = 0,
        Login,
        SignUp,
        EnterPasswordToConfirm,
        ForgotPassword,
        InputCode,
        AccMysterious,
        MainPageThankYou
    }
}

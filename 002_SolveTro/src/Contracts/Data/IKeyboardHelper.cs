/*
 * Contract with a single call that hides the on-screen keyboard.
 */
namespace SolveTro.Contracts.Data
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}

/*
 * Internal contract, since no access modifier is given, with one version check returning a string.
 */
namespace SolveTro.Contracts.Data
{
    interface IGlobalService
    {
        string CheckVersion();
    }
}

/*
 * Contract with a single string lookup that returns ticket notes.
 */
namespace SolveTro.Contracts.Data
{
    public interface IConfigurationService
    {
        string GetTicketNotes();
    }
}

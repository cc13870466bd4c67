/*
 * Keeps only the integer status code taken from a reply.
 */
namespace SolveTro.Models.DTO
{
    public class MessageDto
    {
        public int StatusCode { get; set; }
    }
}

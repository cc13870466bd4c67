namespace SolveTro.Models
{
    /// <summary>
    /// Has no members; it exists only as a type of its own.
    /// </summary>
    public class UserInfoModel
    {
    }
}

/*
 * Holds an online-ordering user account's fields and builds display strings for the full name and
 * address from them.
 */
using System;
using System.Linq;

namespace SolveTro.Model.Class.OrderOnline
{
    public class User
    {
        public Guid? UserID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string NewPassword { get; set; }
        public string VerifyCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public int Status { get; set; }
        public bool IsChangeAvatar { get; set; }
        public string Avatar { get; set; }

        /// <summary>
        /// Trim drops the spare space when one name is missing; both missing gives an empty string.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}".Trim();

        /// <summary>
        /// Null or empty parts are skipped, e.g. Address "A", City null, State "S" and an empty
        /// ZipCode give "A, S"; all empty gives an empty string.
        /// </summary>
        public string AddressFull => string.Join(", ", new[] { Address, City, $"{State} {ZipCode}".Trim() }.Where(o => !string.IsNullOrEmpty(o)));
    }
}

/*
 * Holds mail settings and message content as plain string properties. The port, SSL flag and
 * mail-from flag are strings as well, so code that reads them must parse them. The class has no
 * behavior of its own.
 */
using System;

namespace SolveTro.Utility
{
    public class EmailModel
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Type { get; set; }
        public string EmailCompany { get; set; }
        public string UserName { get; set; }
        public string EmailCompanySupportPassword { get; set; }
        public string Port { get; set; }
        public string EnableSSL { get; set; }
        public string EmailCompanySupport { get; set; }
        public string MailTo { get; set; }
        public string StoreName { get; set; }
        public string IsMailFromCompany { get; set; }
        public string StoreEmail { get; set; }
        public string StoreEmailPassword { get; set; }
    }
}

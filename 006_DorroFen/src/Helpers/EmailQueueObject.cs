/*
 * Carries one queued email: its recipients, subject and body.
 */
using System.Collections.Generic;

namespace DorroFen.Helpers
{
    public class EmailQueueObject
    {
        public List<string> AddressBook { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }

        public string EmailRecipientsString
        {
            get
            {
                string rs = "";
                // AddressBook must be set before this is read; each address gets "; " after it, so
                // a and b give "a; b; ".
                foreach (var email in AddressBook)
                {
                    rs += email + "; ";
                }

                return rs;
            }
        }
}
}

/*
 * Checks an email address in stages and returns a pass flag with a message, which is the same for
 * every failure.
 */
using System;
using System.Linq;
using System.Net.Mail;

namespace DorroFen.Helpers
{
    public static class EmailValidator
    {
        public static (bool IsValid, string Message) ValidateEmail(string emailAddress, string attemptsRemaining = null)
        {
            // When attemptsRemaining has text, it goes on a new line after the fixed error text.
            string errMessage = "Please check the format of the email address.";
            if (!string.IsNullOrWhiteSpace(attemptsRemaining))
            {
                errMessage = errMessage + "\n" + attemptsRemaining;
            }
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return new(false, errMessage);
            }

            if (emailAddress.Trim().EndsWith('.'))
            {
                return new(false, errMessage);
            }

            MailAddress mailAddress;
            try { mailAddress = new MailAddress(emailAddress); } // net48 has no MailAddress.TryCreate
            catch (FormatException)
            {
                return new(false, errMessage);
            }

            var hostParts = mailAddress.Host.Split('.').ToList();
            if (hostParts.Count == 1)
            {
                return new(false, errMessage); // No TLD (e.g. .com, .net, .org)
            }

            if (hostParts.Any(p => p == string.Empty))
            {
                return new(false, errMessage); // Double dot.
            }

            if (hostParts[^1].Length < 2)
            {
                return new(false, errMessage); // TLD is only 1 character.
            }

            // From here on, only the local part before the @ is checked.
            if (mailAddress.User.Contains(' '))
            {
                return new(false, errMessage);
            }

            if (mailAddress.User.Split('.').Any(p => p == string.Empty))
            {
                return new(false, errMessage); // Double dot.
            }

            // A success carries an empty message.
            return new(true, "");
        }
    }
}

using System;
using System.Collections.Generic;
using BOSCommon.References;

namespace BOSCommon.Data
{
    /// <summary>What a client is told about the user it logged in as.</summary>
    [Serializable]
    public class UserData
    {
        /// <summary>The user's <see cref="Data.UserType"/> as a number.</summary>
        public int UserType { get; set; }

        public string UserPath { get; set; }

        public string Username { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public ImageReference Image { get; set; }

        public string GSMNumber { get; set; }

        public string EmailAddress { get; set; }

        public List<string> AvailableLanguages { get; set; }

        public List<string> AvailableRegions { get; set; }

        public string CurrentLanguage { get; set; }

        public string CurrentRegion { get; set; }

        /// <summary>Push settings of the client device the user logged in from.</summary>
        public bool ForwardAlert { get; set; }

        public bool ForwardEvent { get; set; }

        public bool EnablePush { get; set; }
    }
}

using System;
using System.Collections.Generic;
using BOSCommon.References;

namespace BOSCommon.Data
{
    /// <summary>
    /// The logged-in user's profile as a client shows and edits it.
    /// </summary>
    [Serializable]
    public class UserData
    {
        /// <summary>The user's privileges (UserType) as a number.</summary>
        public int UserType { get; set; }
        public string UserPath { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public ImageReference Image { get; set; }
        public string GSMNumber { get; set; }
        public string EmailAddress { get; set; }

        /// <summary>Native names of the languages to choose from.</summary>
        public List<string> AvailableLanguages { get; set; }

        /// <summary>Native names of the regions of the current language.</summary>
        public List<string> AvailableRegions { get; set; }
        public string CurrentLanguage { get; set; }
        public string CurrentRegion { get; set; }

        /// <summary>Push settings of the device the request comes from.</summary>
        public bool ForwardAlert { get; set; }
        public bool ForwardEvent { get; set; }
        public bool EnablePush { get; set; }
    }
}

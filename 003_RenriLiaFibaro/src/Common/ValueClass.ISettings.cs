/*
 * Exposes five read-only node settings for a value: id, base type, type, polling time and
 * configured state. Each property keeps its value in a private field. Its setter calls
 * OnPropertyChanged with the property's own name, so that string must be renamed along with the
 * property.
 */
using System;
using BOSCommon.Node.Attributes;


namespace RenriLia.Fibaro.Common
{
    public abstract partial class ValueClass
    {
        #region Settings

        int id;
        [NodeSetting(DisplayName = "Id", ReadOnly = true)]
        public int Id
        {
            get { return id; }
            // The notification is raised on every assignment, even when the new value equals the
            // old one.
            set { id = value; OnPropertyChanged("Id"); }
        }

        string baseType;
        [NodeSetting(DisplayName = "Base Type", ReadOnly = true)]
        public string BaseType
        {
            get { return baseType; }
            set { baseType = value; OnPropertyChanged("BaseType"); }
        }

        string type;
        [NodeSetting(DisplayName = "Type", ReadOnly = true)]
        public string Type
        {
            get { return type; }
            set { type = value; OnPropertyChanged("Type"); }
        }

        /// <summary>
        /// Polling time and configured state are kept as text, not as a number or flag, so any
        /// parsing is left to the code that reads them.
        /// </summary>
        string pollingTimeSec;
        [NodeSetting(DisplayName = "Polling time (s)", ReadOnly = true)]
        public string PollingTimeSec
        {
            get { return pollingTimeSec; }
            set { pollingTimeSec = value; OnPropertyChanged("PollingTimeSec"); }
        }

        string configured;
        [NodeSetting(DisplayName = "Device configured", ReadOnly = true)]
        public string Configured
        {
            get { return configured; }
            set { configured = value; OnPropertyChanged("Configured"); }
        }
        #endregion

    }
}

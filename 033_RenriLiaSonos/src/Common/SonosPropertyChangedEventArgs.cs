/*
 * Event arguments that carry a property's name and its new value.
 */
using System;

namespace RenriLia.Sonos.Common
{
    public class SonosPropertyChangedEventArgs : EventArgs
    {
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }
    }
}

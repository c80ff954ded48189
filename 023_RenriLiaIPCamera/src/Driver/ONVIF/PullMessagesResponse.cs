/*
 * Holds the parsed motion state from one ONVIF PullMessages response.
 */
using System;

namespace RenriLia.IPCamera.Driver.ONVIF
{
    public class PullMessagesResponse
    {
        public bool MotionChanges { get; set; }
        public bool IsMotion { get; set; }
        public DateTime? LastMotionEndTime { get; set; }
    }
}

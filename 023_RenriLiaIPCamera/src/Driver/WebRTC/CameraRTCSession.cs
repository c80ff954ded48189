/*
 * Declares an empty WebRTC session type with no state or behavior.
 */
namespace RenriLia.IPCamera.Driver.WebRTC
{
    public class CameraRTCSession
    {
        public CameraRTCSession()
        {
        }
    }
}

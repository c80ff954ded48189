/*
 * Lock state property name, its two values, and the lock and unlock directive names.
 */
namespace ObdaLio.Common.Constants
{
    public class AlexaLockControllerConstants
    {
        public const string LockState = "lockState";
        public const string Locked = "LOCKED";
        public const string Unlocked = "UNLOCKED";
        public const string Lock = "Lock";
        public const string Unlock = "Unlock";
    }
}

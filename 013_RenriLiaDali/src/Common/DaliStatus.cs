/*
 * A plain serializable record of one lamp's address, its actual level and the same eight status
 * flags that DaliLamp exposes, with no logic of its own.
 */
using System;

namespace RenriLia.Dali.Common
{
    [Serializable]
    public class DaliStatus
    {
        public bool BallastFailure { get; set; }
        public bool LampFailure { get; set; }
        public bool LampPowerOn { get; set; }
        public bool LimitError { get; set; }
        public bool TerminateFading { get; set; }
        public bool ResetState { get; set; }
        public bool MissingShortAddress { get; set; }
        public bool PowerFailure { get; set; }
        public byte ActualLevel { get; set; }
        public byte Address { get; set; }
    }
}

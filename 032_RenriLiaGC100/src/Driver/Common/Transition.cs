/*
 * Holds one IR on/off pair as frequency-tick counts, which SendCode.GetCCFIR writes as On then Off
 * in comma-separated decimals.
 */
using System.Runtime.Serialization.Formatters;

namespace RenriLia.GC100.Driver.Common
{
    /// <summary>
    /// As a struct it is copied on assignment, so setting On or Off on a copy leaves the original
    /// unchanged.
    /// </summary>
    public struct Transition
    {
        int mNumberOfFrequencyTicksToRemainOff;
        int mNumberOfFrequencyTicksToRemainOn;

        public Transition(int on, int off)
        {
            mNumberOfFrequencyTicksToRemainOn = on;
            mNumberOfFrequencyTicksToRemainOff = off;
        }

		public int On
		{
			get {return mNumberOfFrequencyTicksToRemainOn;}
			set {mNumberOfFrequencyTicksToRemainOn = value;}
		}

		public int Off
		{
			get {return mNumberOfFrequencyTicksToRemainOff;}
			set {mNumberOfFrequencyTicksToRemainOff = value;}
		}
    }
}

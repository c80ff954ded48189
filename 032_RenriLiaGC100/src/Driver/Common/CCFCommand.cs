/*
 * Holds one IR code parsed from a text string of four-digit hex groups. ParseCCF clears the
 * object, reads the groups into integers, derives the frequency in whole kilohertz and the offset,
 * and stores the groups from the fifth one on as on/off Transition pairs.
 * CalculateNumberOfBytesInTransitions then gives the length of those pairs when written as
 * comma-separated decimals. The string constructor runs the parse and ignores its result, so a
 * failed parse leaves an empty command.
 */
using System;
using System.Collections;
using System.Globalization;

namespace RenriLia.GC100.Driver.Common
{
    public class CCFCommand
    {
        private int mIdentifier;
        private int mFrequencyInHertz;
        private int mNumberOfTimesToSend;
        private int mOffset;
        private ArrayList mTransitions;

        public int Identifier
        {
            get { return mIdentifier; }
            set { mIdentifier = value; }
        }

        public int FrequencyInHertz
        {
            get { return mFrequencyInHertz; }
            set { mFrequencyInHertz = value; }
        }

        public int NumberOfTimesToSend
        {
            get { return mNumberOfTimesToSend; }
            set { mNumberOfTimesToSend = value; }
        }

        public int Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }

        public ArrayList Transitions
        {
            get { return mTransitions; }
            set { mTransitions = value; }
        }



        public CCFCommand()
        {
            mTransitions = new ArrayList();
        }


        public CCFCommand(string ccf)
        {
            Transitions = new ArrayList();
            ParseCCF(ccf);
        }


        /// <summary>
        /// Counts each value's decimal digits plus one comma per value, then drops the last comma.
        /// Example: pairs (12,34) and (5,6) give 2+1+2+1+1+1+1+1 = 10, minus 1 = 9, which is the
        /// length of "12,34,5,6". No transitions give 0.
        /// </summary>
        public int CalculateNumberOfBytesInTransitions()
        {
            int ii;
            int byteCount = 0;
            // count number of on/off
            for (ii = 0; ii < Transitions.Count; ii++)
            {
                byteCount = byteCount + ((Transition)Transitions[ii]).On.ToString(CultureInfo.InvariantCulture).Length;
                byteCount++;
                byteCount = byteCount + ((Transition)Transitions[ii]).Off.ToString(CultureInfo.InvariantCulture).Length;
                byteCount++;
            }
            // one less for the comma between last off and first on
            if (byteCount > 0)
                byteCount--;

            return byteCount;
        }


        public void Empty()
        {
            Identifier = 0;
            FrequencyInHertz = 0;
            NumberOfTimesToSend = 0;
            Offset = 0;
            // Transitions must not be null here; both constructors create it before any parse.
            Transitions.Clear();
        }

        public bool ParseCCF(string ccf)
        {
            Empty();

            if (ccf == null || ccf.Length == 0)
                return false;
        
            ccf = ccf.Trim();

            // Groups start every 5 characters, so a cap of 1299 puts the last group start at 1295,
            // which keeps the count within the 260 slots of dec.
            if (ccf.Length > 1299)
                ccf = ccf.Substring(0, 1299);

            if (ccf.Length < 29)
                return false;

            int i = 0, n = 0;
            string ch;
            int[] dec = new int[260];

            // Each pass reads four characters as hex and then advances five in all (4 here plus
            // the loop increment), so the separator character is never checked. A tail shorter
            // than four characters ends the loop.
            for (; i < ccf.Length; i++)
            {
                if (i + 3 < ccf.Length)
                {
                    try
                    {
                        ch = ccf.Substring(i, 4);
                        dec[n] = Convert.ToInt32(ch, 16);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    i += 4;
                    n++;
                }
                else
                    i = ccf.Length;
            }

            int groupCount = n;

            if (groupCount < 4) return false;

            if (dec[1] == 0) return false;

            // Rounds to the nearest thousand hertz. Example: dec[1] = 109 gives 41450/109 = 380,
            // then (380+5)/10 = 38, so 38000 Hz.
            FrequencyInHertz = ((41450 / dec[1] + 5) / 10) * 1000;
            NumberOfTimesToSend = 1;
            // Example: dec[2] = 3 gives Offset 7; the result is always odd.
            Offset = dec[2] * 2 + 1;

            for (n = 4; n < groupCount; n = n + 2)
                Transitions.Add(new Transition(dec[n], dec[n + 1]));

            return true;
        }
    }
}

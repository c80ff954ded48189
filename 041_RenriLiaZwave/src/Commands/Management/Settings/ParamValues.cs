/*
 * Holds one configuration parameter's number, byte size and value.
 */
using System;

namespace RenriLia.Zwave.Commands.Management.Settings;

    [Serializable]
    public class ParamValues()
    {
        public int Parameter = -1;

        public int Size = 0;

        public int Value = 0;
    }

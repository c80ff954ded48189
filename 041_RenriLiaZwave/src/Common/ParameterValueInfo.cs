/*
 * Holds a described value range From..To. ToString sums the bounds as numbers before the text, so
 * 1, 5 and "x" give "6x".
 */
using System;

namespace RenriLia.Zwave.Common
{
    [Serializable]
    public class ParameterValueInfo
    {
        public int From;
        public int To;
        public string Description;

        public ParameterValueInfo(int from, int to, string description)
        {
            From = from;
            To = to;
            Description = description;
        }
        
        public override string ToString() => (From + To) + Description;
    }
}

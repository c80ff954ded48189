using System;

namespace BOSCommon.ValueTypes
{
    public partial class BOSEnum
    {
        /// <summary>
        /// Replaces the states by the members of the enum type (number and name).
        /// </summary>
        public void CreateFromEnum(Type enumType)
        {
            StatusValues = new BOSEnum(enumType).StatusValues;
        }
    }
}

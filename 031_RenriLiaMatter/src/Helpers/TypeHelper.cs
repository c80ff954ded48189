using RenriLia.Matter.Models.Enums.Measurement;
using System;
using System.Numerics;

namespace RenriLia.Matter.Helpers
{
    public static class TypeHelper
    {
        #region Temperatures

        /// <summary>
        /// 2150 becomes 21.5 °C; a null input stays null through the division.
        /// </summary>
        public static float? ConvertFromTemperature(long? val)
        {
                //Temperature (°C) units of 0.01°C
                return (float?)(val / 100.0);
            
        }

        public static float? ConvertFromTemperatureDifference(long? val)
        {
                //TemperatureDifference (°C) difference(signed) units of 0.01°C
                return (float?)(val / 100.0);
        }

        /// <summary>
        /// Units of 0.1 °C: 215 becomes 21.5 °C.
        /// </summary>
        public static float? ConvertFromSignedTemperature(long? val)
        {
                //Temperature (°C) units of 0.1°C
                return (float?)(val / 10.0);
        }

        public static float? ConvertFromUnsignedTemperature(long? val)
        {
            
                //UnsignedTemperature (°C) units of 0.1°C
                return (float?)(val / 10.0);
            
        }

        #endregion

        /// <summary>
        /// 10000 becomes 100.00, 2550 becomes 25.5.
        /// </summary>
        public static float? ConvertToPercent100Ths(long? val)
        {
            
                // Percent100ths Units of 0.01% (1/100th percent) i.e., 10000 = 100.00%
                return (float?)(val / 100.00);
        }

        public static string FormatMeasurement(long val, MeasurementTypeEnum measurementType)
        {
            // Most electrical values come in thousandths of the shown unit: 230000 for Voltage
            // prints "230 V".
            return $"{(measurementType switch
            {
                MeasurementTypeEnum.Voltage or MeasurementTypeEnum.RMSVoltage => $"{val / 1000.0} V",
                MeasurementTypeEnum.ActiveCurrent or MeasurementTypeEnum.ReactiveCurrent or MeasurementTypeEnum.ApparentCurrent or MeasurementTypeEnum.RMSCurrent or MeasurementTypeEnum.NeutralCurrent => $"{val / 1000.0} A",
                MeasurementTypeEnum.ActivePower or MeasurementTypeEnum.RMSPower => $"{val / 1000.0} W",
                MeasurementTypeEnum.ReactivePower => $"{val / 1000.0} VAR",
                MeasurementTypeEnum.ApparentPower => $"{val / 1000.0} VA",
                MeasurementTypeEnum.Frequency => $"{val / 1000.0} Hz",
                MeasurementTypeEnum.PowerFactor => $"{val / 100.0} %",
                MeasurementTypeEnum.ElectricalEnergy => $"{val / 1000.0} Wh",
                MeasurementTypeEnum.ReactiveEnergy => $"{val / 1000.0} VARh",
                MeasurementTypeEnum.ApparentEnergy => $"{val / 1000.0} VAh",
                MeasurementTypeEnum.SoilMoisture => $"{val} %",
                _ => $"{val}"
            })}";
        }

        public static ulong? ConvertToUnsignedLong(object val)
        {
            if (val == null)
            {
                return null;
            }

            if (val is BigInteger)
            {
                var bigVal = (BigInteger)val;
                // An explicit BigInteger-to-ulong conversion throws OverflowException for values
                // outside 0..ulong.MaxValue.
                return (ulong)bigVal;
            }

            // Convert.ToUInt64 throws for negative numbers and for values it cannot convert.
            return Convert.ToUInt64(val);
        }

        /// <summary>
        /// MapRange: maps an input value from the range [inA..inB] to the
        /// range [outA..outB] (insures accurate rounding)
        /// </summary>
        /// <param name="inputValue">32 bit input value in the range of [inA..inB]</param>
        /// <param name="inA">32 bit integer input range minimum</param>
        /// <param name="inB">32 bit integer input range maximum</param>
        /// <param name="outA">32 bit integer output corresponds to input inA</param>
        /// <param name="outB">32 bit integer output corresponds to input inB</param>
        /// <returns>output value between [outA..outB]</returns>
        public static int MapRange(int inputValue, int inA, int inB, int outA, int outB)
        {
            // Inputs outside [inA..inB] clamp to the matching end of the output range.
            if (inputValue < inA)
            {
                return outA;
            }

            if (inputValue > inB)
            {
                return outB;
            }

            // Fraction of the way from inA to inB; inA equal to inB divides by zero.
            var percent = (inputValue - (double)inA) / (inB - inA);

            // Interpolates toward outB and rounds: MapRange(50, 0, 100, 0, 254) gives 127.
            return (int)Math.Round(outA - (percent * (outA - outB)));
        }
    }
}

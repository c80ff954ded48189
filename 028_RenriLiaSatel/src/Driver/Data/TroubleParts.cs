/*
 * Wraps the raw bytes of a panel troubles answer and gives access to single bits. Part 1 also
 * unpacks its first 24 bits into named flags through SystemTroubles; parts 2 to 7 offer only the
 * bit access.
 */
using System.Collections.Generic;

namespace RenriLia.Satel.Driver.Data
{
    /// <summary>
    /// The bitmap the panel answers to a troubles read (0x1B to 0x1F, 0x2C, 0x2D), bit 0 of the
    /// first byte first.
    /// </summary>
    public class TroublePart
    {
        public readonly List<byte> Data;

        public TroublePart(List<byte> data)
        {
            Data = data;
        }

        public bool Bit(int index)
        {
            // Bit index n sits in byte n/8 at mask 1 << (n % 8), so index 10 is byte 1, mask 0x04.
            // An index past the data reads as false instead of throwing.
            return index / 8 < Data.Count && (Data[index / 8] & (1 << (index % 8))) != 0;
        }
    }

    /// <summary>
    /// Part 1 starts with the 24 system troubles (3 bytes), in the order its properties are listed.
    /// </summary>
    public class TroublePart1 : TroublePart
    {
        public readonly SystemTroubles System;

        public TroublePart1(List<byte> data) : base(data)
        {
            // Built once here, so the flags are a snapshot of the bytes present when the part was
            // constructed.
            System = new SystemTroubles(this);
        }
    }

    public class SystemTroubles
    {
        public bool Out1, Out2, Out3, Out4, Kpd, Ex1OrEx2, Batt, Ac, Dt1, Dt2, Dtm, Rtc, NoDtrSignal, NoBattPressent;
        public bool ExternalModemInitTrouble, ExternalModelCommandTrouble, TelephoneNoVoltage, TelephoneBadSignal, TelephoneNoSignal;
        public bool MonitoringStation1, MonitoringStation2, EepromOrRtcTrouble, RamMemoryTrouble, IntegraMainPanelRestartMemory;

        public SystemTroubles(TroublePart part)
        {
            // Bits 0 to 23 are copied in property order; an answer shorter than 3 bytes leaves the
            // missing flags false.
            bool[] b = new bool[24];
            for (var i = 0; i < b.Length; i++)
                b[i] = part.Bit(i);
            (Out1, Out2, Out3, Out4, Kpd, Ex1OrEx2, Batt, Ac) = (b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7]);
            (Dt1, Dt2, Dtm, Rtc, NoDtrSignal, NoBattPressent, ExternalModemInitTrouble, ExternalModelCommandTrouble) = (b[8], b[9], b[10], b[11], b[12], b[13], b[14], b[15]);
            (TelephoneNoVoltage, TelephoneBadSignal, TelephoneNoSignal, MonitoringStation1, MonitoringStation2, EepromOrRtcTrouble, RamMemoryTrouble, IntegraMainPanelRestartMemory) = (b[16], b[17], b[18], b[19], b[20], b[21], b[22], b[23]);
        }
    }

    public class TroublePart2(List<byte> data) : TroublePart(data);

    public class TroublePart3(List<byte> data) : TroublePart(data);

    public class TroublePart4(List<byte> data) : TroublePart(data);

    public class TroublePart5(List<byte> data) : TroublePart(data);

    public class TroublePart6(List<byte> data) : TroublePart(data);

    public class TroublePart7(List<byte> data) : TroublePart(data);
}

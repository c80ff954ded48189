/*
 * Holds the two-byte operation codes used when building or recognising SBus messages, grouped by
 * device type. Each code is a static two-element byte array, kept in the order listed. Most
 * requests are paired with a response whose code is one higher. Some codes are shared between
 * groups, so the opcode alone cannot always identify the device type.
 */
namespace RenriLia.SBus.Common
{
    public class SBusOperationCode
    {
        #region Opcodes


        //Switch Controller

        public static byte[] SingleChannelControlRequest = new byte[2] { 0x00, 0x31 };

        /// <summary>
        /// The response is the request code plus one in the second byte: 0x00,0x31 becomes
        /// 0x00,0x32. The dimmer, panel, lux, ping, RGBW and audio pairs below follow the same
        /// step.
        /// </summary>
        public static byte[] SingleChannelControlResponse = new byte[2] { 0x00, 0x32 };


        //--------------------------------


        //IR Emitter

        public static byte[] IREmitterRequest = new byte[2] { 0xD9, 0x12 };


        //--------------------------------


        //MACROs
        public static byte[] IRMacroRequest = new byte[2] { 0xE0, 0x1D };


        //General Dimmer

        public static byte[] ReadDimmerStatusRequest = new byte[2] { 0x00, 0x33 };

        /// <summary>
        /// These bytes are identical to RGBWStatusResponse, so matching on the opcode alone cannot
        /// tell a dimmer status reply from an RGBW status reply.
        /// </summary>
        public static byte[] ReadDimmerStatusResponse = new byte[2] { 0x00, 0x34 };

        /// <summary>
        /// No request code in this class pairs with this response.
        /// </summary>
        public static byte[] RelayDimmerStatusResponse = new byte[2] { 0xEF, 0xFF };


        //--------------------------------


        //Dry Contact

        public static byte[] DryContactResponse = new byte[2] { 0xDC, 0x22 };

        //--------------------------------


        //Temperature

        public static byte[] TemperatureResponse = new byte[2] { 0xE3, 0xE8 };


        //--------------------------------


        //Panel Control

        public static byte[] PanelControlRequest = new byte[2] { 0xE3, 0xD8 };

        public static byte[] PanelControlResponse = new byte[2] { 0xE3, 0xD9 };


        //--------------------------------


        //Sensor Report

        public static byte[] SensorReportResponse = new byte[2] { 0x02, 0xCA };


        //--------------------------------


        //HVAC Report

        public static byte[] HVACReportResponse = new byte[2] { 0x19, 0x3B };


        //--------------------------------

        //LUX

        public static byte[] LuxRequest = new byte[2] { 0xD9, 0x92 };

        public static byte[] LuxResponse = new byte[2] { 0xD9, 0x93 };


        //--------------------------------

        public static byte[] PingRequest = new byte[2] { 0xF0, 0x65 };

        public static byte[] PingResponse = new byte[2] { 0xF0, 0x66 };


        //--------------------------------


        // RGBW OPCODE

        public static byte[] RGBWPreviewRequest = new byte[2] { 0xF0, 0x80 };

        public static byte[] RGBWPreviewResponse = new byte[2] { 0xF0, 0x81 };


        //--------------------------------
        // RGBW Status OPCODE
        public static byte[] RGBWStatusRequest = new byte[2] { 0x00, 0x33 };

        /// <summary>
        /// Reuses the general dimmer status codes 0x00,0x33 and 0x00,0x34 unchanged.
        /// </summary>
        public static byte[] RGBWStatusResponse = new byte[2] { 0x00, 0x34 };

        //--------------------------------
        // Audio Keypad OPCODE
        public static byte[] ZAudioControlRequest = new byte[2] { 0x02, 0x18 };
        public static byte[] ZAudioControlResponse = new byte[2] { 0x02, 0x19 };
        /// <summary>
        /// Unlike the control pair above, this status code does not follow the plus-one pattern and
        /// has no request here.
        /// </summary>
        public static byte[] ZAudioStatusResponse = new byte[2] { 0x19, 0x2F };

        #endregion
    }
}

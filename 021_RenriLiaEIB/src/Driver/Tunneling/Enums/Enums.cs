using System.ComponentModel;

namespace RenriLia.EIB.Driver.Tunneling.Enums
{
    // The CEMI message code field
    public enum CemiMessageCodes : byte
    {
        // Cemi Message type codes
        L_Busmon_ind = 0x2B,
        L_Data_req = 0x11,
        L_Data_con = 0x2E,
        L_Data_ind = 0x29,
        L_Raw_req = 0x10,
        L_Raw_ind = 0x2D,
        L_Raw_con = 0x2F,
        L_Poll_Data_req = 0x13,
        L_Poll_Data_con = 0x25,
        T_Data_Connected_req = 0x41,
        T_Data_Connected_ind = 0x89,
        T_Data_Individual_req = 0x4A,
        T_Data_Individual_ind = 0x94,
        M_PropRead_req = 0xFC,
        M_PropRead_con = 0xFB,
        M_PropWrite_req = 0xF6,
        M_PropWrite_con = 0xF5,
        M_PropInfo_ind = 0xF7,
        M_FuncPropCommand_req = 0xF8,
        M_FuncPropStateRead_req = 0xF9,
        M_FuncPropCommand_con = 0xFA,
        M_Reset_req = 0xF1,
        M_Reset_ind = 0xF0,
    }

    // The Connection Types (More can be found in KNX 3_8_2 Section 3.4.3.2.4.4)
    public enum ConnectionTypes : byte
    {
        DEVICE_MGMT_CONNECTION = 0x03,
        TUNNEL_CONNECTION = 0x04,
        REMLOG_CONNECTION = 0x06,
        REMCONF_CONNECTION = 0x07,
        OBJSVR_CONNECTION = 0x08,
    }

    // The Description Types
    public enum DescriptionTypes : byte
    {
        DEVICE_INFO = 0x01,
        SUPP_SVC_FAMILIES = 0x02,
        IP_CONFIG = 0x03,
        IP_CUR_CONFIG = 0x04,
        KNX_ADDRESSES = 0x05,
        SECURED_SERVICE_FAMILIES = 0x06,
        EXTENDED_DEVICE_INFORMATION = 0x08,
        MFR_DATA = 0xfe
    }

    // KNX Device Status
    public enum DeviceStatus : byte
    {
        None = 0x00,
        ProgrammingMode = 0x01
    }



    /// <summary>
    /// Error codes that can be returned
    /// </summary>
    public enum ErrorCodes : byte
    {
        /// <summary>
        /// No Error
        /// </summary>
        E_NO_ERROR = (byte)0x00,

        /// <summary>
        /// Host Protocol Error  (HPAI)
        /// </summary>
        E_HOST_PROTOCOL_TYPE = (byte)0x01,

        /// <summary>
        /// KNXnet/IP Version not supported (Header)
        /// </summary>
        E_VERSION_NOT_SUPPORTED = (byte)0x02,

        /// <summary>
        /// Sequence Number Error (Header)
        /// </summary>
        E_SEQUENCE_NUMBER = (byte)0x04,

        /// <summary>
        /// Connection Type Error (CRI) with CONNECT_RESPONSE services.
        /// Requested connection Type is not supported.
        /// </summary>
        E_CONNECTION_TYPE = (byte)0x22,

        /// <summary>
        /// Connection Option Error (CRI)
        /// </summary>
        E_CONNECTION_OPTION = (byte)0x23,

        /// <summary>
        /// No more connections (Connect response)
        /// </summary>
        E_NO_MORE_CONNECTIONS = (byte)0x24,

        /// <summary>
        /// The KNXnet/IP Server Device could not find an active data connection with the specified ID.
        /// </summary>
        E_CONNECTION_ID = (byte)0x21,

        /// <summary>
        /// A connection was established, however the KNXnet/IP tunneling client could not use the data connection of the KNXnet/IP tunneling server.
        /// </summary>
        E_DATA_CONNECTION = (byte)0x26,

        /// <summary>
        /// A connection was established, however the KNXnet/IP tunneling client could not use the KNX subsystem of the KNXnet/IP tunneling server.
        /// </summary>
        E_KNX_CONNECTION = (byte)0x27,

        /// <summary>
        /// An error has occured with respect to the configured KNX Layer.
        /// </summary>
        E_TUNNELLING_LAYER = (byte)0x29,
    }

    // The Host Protocol Codes enumeration
    public enum HostProtocol : byte
    {
        UDP = 0x01,
        TCP = 0x02,
        IPV4_UDP = UDP,
        IPV4_TCP = TCP,
    }

    // The KNX Media (See KNX 3_8_2 4.5.2.2.2.2 Table 2) <Table-Start name="Domain_Address_Types" ShortName="Addr_T" Cols="4"> <Name Old="Domain_Address_Parameters">KNX Medium Codes</Name> <Alias>Addr_T</Alias>
    public enum KNXMedium : byte
    {
        /// <summary>
        /// KNX TP1
        /// </summary>
        TP1 = 0x02,
        /// <summary>
        /// KNX Power Line PL110
        /// </summary>
        PL110 = 0x04,
        /// <summary>
        /// KNX RF Communication
        /// </summary>
        RF = 0x10,
        /// <summary>
        /// KNXnet/IP Code (KNX specific TCP/UDP over IP communication) 
        /// </summary>
        KNXIP = 0x20,
    }

    // Enum for using KNXnet/IP v2 or v1
    public enum KNXnetIPServiceTypeVersion
    {
        [Description("Version 1 - UDP")]
        v1,
        [Description("Version 2 - TCP")]
        v2,
        // The names newer callers give version 2 (KNXnet/IP 3rd edition: TCP and tunnelling v2).
        KNXnetIPServiceV2 = v2,
        ThirdEdition = v2
    }

    // KNXNET/IP core service types (KNX 3_8_2 3.6.1 Table 9)
    public enum KNXnetIPServiceTypes : ushort
    {
        Core = 0x0202,
        DeviceManagement = 0x0302,
        Tunneling = 0x0402, //implemented
        Routing = 0x530,
        RemoteLogging = 0x0600,
        RemoteConfigurationAndDiagnosis = 0x0702,
        ObjectServer = 0x0800,
        Security = 0x0901,
        // Family and version as the device information blocks of search and description responses name them.
        CORE_V1 = 0x0201,
        CORE_V2 = 0x0202,
        DEVICE_MANAGEMENT_V1 = 0x0301,
        DEVICE_MANAGEMENT_V2 = 0x0302,
        TUNNELING_V1 = 0x0401,
        TUNNELING_V2 = 0x0402,
        SECURITY_V1 = 0x0901,
    }

    // The service identifiers
    // Core Services = 0x02, Device Management = 0x03, Tunneling Status = 0x04, Remote Logging = 0x06
    // Remote Configuration and Diagnosis = 0x07, Object Server = 0x08, Security = 0x9
    public enum Services : ushort
    {
        /// <summary>
        /// Core Service (2) - Search Request (1)
        /// </summary>
        SEARCH_REQUEST = 0x0201,
        /// <summary>
        /// Core Service (2) - Search Response (2)
        /// </summary>
        SEARCH_RESPONSE = 0x0202,
        /// <summary>
        /// Core Service(2) - Search Request Extended (Cemi) (11)
        /// </summary>
        SEARCH_REQUEST_EXTENDED = 0x020B,
        /// <summary>
        /// Core Service(2) - Search Response Extended (12)
        /// </summary>
        SEARCH_RESPONSE_EXTENDED = 0x020C,
        /// <summary>
        ///  Core Service (2) - Description Request (3)
        /// </summary>
        DESCRIPTION_REQUEST = 0x0203,
        /// <summary>
        /// Core Service (2) - Description Request Response (4)
        /// </summary>
        DESCRIPTION_RESPONSE = 0x0204,
        /// <summary>
        /// Core Service(2) - Connect Request(5)
        /// </summary>
        CONNECT_REQUEST = 0x0205,
        /// <summary>
        /// Core Service(2) - Connect Response (6)
        /// </summary>
        CONNECT_RESPONSE = 0x0206,
        /// <summary>
        /// Core Service(2) - Control Service Request(7)
        /// </summary>
        CONNECTIONSTATE_REQUEST = 0x0207,
        /// <summary>
        /// Core Service(2) - Control Service Response(8)
        /// </summary>
        CONNECTIONSTATE_RESPONSE = 0x0208,
        /// <summary>
        /// Core Service(2) - Disconnect Request(9)
        /// </summary>
        DISCONNECT_REQUEST = 0x0209,
        /// <summary>
        /// Core Service(2) - Disconnect Response(10)
        /// </summary>
        DISCONNECT_RESPONSE = 0x020A,
        /// <summary>
        /// Device Management Service(3) - Device Configuration Request(16)
        /// </summary>
        DEVICE_CONFIGURATION_REQUEST = 0x0310,
        /// <summary>
        /// Device Management Service(3) - Device Configuration Ack(17)
        /// </summary>
        DEVICE_CONFIGURATION_ACK = 0x0311,
        /// <summary>
        /// Tunneling Service(4) - Tunneling Request (32)
        /// </summary>
        TUNNELLING_REQUEST = 0x0420,
        /// <summary>
        /// Tunneling Service(4) - Tunneling Ack (33)
        /// </summary>
        TUNNELLING_ACK = 0x0421,
        /// <summary>
        /// Tunneling Container(4) - Tunneling Feature Get (34)
        /// </summary>
        TUNNELLING_FEATUREGET = 0x0422,
        /// <summary>
        /// Tunneling Container(4) - Tunneling Feature Response (35)
        /// </summary>
        TUNNELLING_FEATURERESPONSE = 0x0423,
        /// <summary>
        /// Tunneling Container(4) - Tunneling Feature Set (36)
        /// </summary>
        TUNNELLING_FEATURESET = 0x0424,
        TUNNELLING_FEATURE_SET = TUNNELLING_FEATURESET,
        /// <summary>
        /// Security(9) - Secure Wrapper (80)
        /// </summary>
        SECURE_WRAPPER = 0x0950,
        /// <summary>
        /// Security(9) - Session Request (81)
        /// </summary>
        SESSION_REQUEST = 0x0951,
        /// <summary>
        /// Security(9) - Session Response (82)
        /// </summary>
        SESSION_RESPONSE = 0x0952,
        /// <summary>
        /// Security(9) - Session Authenticate (83)
        /// </summary>
        SESSION_AUTHENTICATE = 0x0953,
        /// <summary>
        /// Security(9) - Session Status (84)
        /// </summary>
        SESSION_STATUS = 0x0954,
    }

    // The Session Status codes
    public enum SessionStatusCode : byte
    {
        SUCCESS = 0x00,
        STATUS_AUTHENTICATION_SUCCESS = SUCCESS,
        STATUS_AUTHENTICATION_FAILED = 0x01,
        STATUS_UNAUTHENTICATED = 0x02,
        STATUS_TIMEOUT = 0x03,
        STATUS_KEEPALIVE = 0x04,
        STATUS_CLOSE = 0x05,
    }

    // Tunneling Feature Identifiers
    public enum TunnelingFeatureIdentifiers : byte
    {
        MaskVersion = 0x02,
        BusStatus = 0x03,
        IndividualAddress = 0x06,
        MaxApduLength = 0x07,
        InfoServiceEnable = 0x08
    }

    // The Tunneling KNX Layers (as specified in section 2.3.5)
    public enum TunnelingKNXLayers
    {
        TUNNEL_LINKLAYER = 0x02,
        TUNNEL_RAW = 0x04,
        TUNNEL_BUSMONITOR = 0x80
    }

}

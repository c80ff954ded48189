namespace RenriLia.Matter.Models.Enums.KeypadInput
{
    /// <summary>
    /// Values follow the CEC user-control codes, which have gaps such as 0x0E to 0x0F. Adding a
    /// member means taking its code from that table, not from the next number.
    /// </summary>
    public enum CecKeyCodeEnum : byte
    {
        /// <summary>
        /// Select key
        /// </summary>
        Select = 0x00,

        /// <summary>
        /// Up key
        /// </summary>
        Up = 0x01,

        /// <summary>
        /// Down key
        /// </summary>
        Down = 0x02,

        /// <summary>
        /// Left key
        /// </summary>
        Left = 0x03,

        /// <summary>
        /// Right key
        /// </summary>
        Right = 0x04,

        /// <summary>
        /// Right-up key
        /// </summary>
        RightUp = 0x05,

        /// <summary>
        /// Right-down key
        /// </summary>
        RightDown = 0x06,

        /// <summary>
        /// Left-up key
        /// </summary>
        LeftUp = 0x07,

        /// <summary>
        /// Left-down key
        /// </summary>
        LeftDown = 0x08,

        /// <summary>
        /// Root menu key
        /// </summary>
        RootMenu = 0x09,

        /// <summary>
        /// Setup menu key
        /// </summary>
        SetupMenu = 0x0A,

        /// <summary>
        /// Content menu key
        /// </summary>
        ContentMenu = 0x0B,

        /// <summary>
        /// Favorite menu key
        /// </summary>
        FavoriteMenu = 0x0C,

        /// <summary>
        /// Exit key
        /// </summary>
        Exit = 0x0D,

        /// <summary>
        /// Media top menu key
        /// </summary>
        MediaTopMenu = 0x10,

        /// <summary>
        /// Media context sensitive menu key
        /// </summary>
        MediaContextSensitiveMenu = 0x11,

        /// <summary>
        /// Number entry mode key
        /// </summary>
        NumberEntryMode = 0x1D,

        /// <summary>
        /// Number 11 key
        /// </summary>
        Number11 = 0x1E,

        /// <summary>
        /// Number 12 key
        /// </summary>
        Number12 = 0x1F,

        /// <summary>
        /// Number 0 or number 10 key
        /// </summary>
        Number0OrNumber10 = 0x20,

        /// <summary>
        /// Numbers 1 key
        /// </summary>
        Numbers1 = 0x21,

        /// <summary>
        /// Number 2 key
        /// </summary>
        Number2 = 0x22,

        /// <summary>
        /// Number 3 key
        /// </summary>
        Number3 = 0x23,

        /// <summary>
        /// Number 4 key
        /// </summary>
        Number4 = 0x24,

        /// <summary>
        /// Number 5 key
        /// </summary>
        Number5 = 0x25,

        /// <summary>
        /// Number 6 key
        /// </summary>
        Number6 = 0x26,

        /// <summary>
        /// Number 7 key
        /// </summary>
        Number7 = 0x27,

        /// <summary>
        /// Number 8 key
        /// </summary>
        Number8 = 0x28,

        /// <summary>
        /// Number 9 key
        /// </summary>
        Number9 = 0x29,

        /// <summary>
        /// Dot key
        /// </summary>
        Dot = 0x2A,

        /// <summary>
        /// Enter key
        /// </summary>
        Enter = 0x2B,

        /// <summary>
        /// Clear key
        /// </summary>
        Clear = 0x2C,

        /// <summary>
        /// Next Favourite key
        /// </summary>
        NextFavourite = 0x2F,

        /// <summary>
        /// Channel up key
        /// </summary>
        ChannelUp = 0x30,

        /// <summary>
        /// Channel down key
        /// </summary>
        ChannelDown = 0x31,

        /// <summary>
        /// Previous channel key
        /// </summary>
        PreviousChannel = 0x32,

        /// <summary>
        /// Sound select key
        /// </summary>
        SoundSelect = 0x33,

        /// <summary>
        /// Input select key
        /// </summary>
        InputSelect = 0x34,

        /// <summary>
        /// Display Information key
        /// </summary>
        DisplayInformation = 0x35,

        /// <summary>
        /// Help key
        /// </summary>
        Help = 0x36,

        /// <summary>
        /// Page up key
        /// </summary>
        PageUp = 0x37,

        /// <summary>
        /// Page down key
        /// </summary>
        PageDown = 0x38,

        /// <summary>
        /// Power key
        /// </summary>
        Power = 0x40,

        /// <summary>
        /// Volume up key
        /// </summary>
        VolumeUp = 0x41,

        /// <summary>
        /// Volume down key
        /// </summary>
        VolumeDown = 0x42,

        /// <summary>
        /// Mute key
        /// </summary>
        Mute = 0x43,

        /// <summary>
        /// Play key
        /// </summary>
        Play = 0x44,

        /// <summary>
        /// Stop key
        /// </summary>
        Stop = 0x45,

        /// <summary>
        /// Pause key
        /// </summary>
        Pause = 0x46,

        /// <summary>
        /// Record key
        /// </summary>
        Record = 0x47,

        /// <summary>
        /// Rewind key
        /// </summary>
        Rewind = 0x48,

        /// <summary>
        /// Fast forward key
        /// </summary>
        FastForward = 0x49,

        /// <summary>
        /// Eject key
        /// </summary>
        Eject = 0x4A,

        /// <summary>
        /// Forward key
        /// </summary>
        Forward = 0x4B,

        /// <summary>
        /// Backward key
        /// </summary>
        Backward = 0x4C,

        /// <summary>
        /// Stop record key
        /// </summary>
        StopRecord = 0x4D,

        /// <summary>
        /// Pause record key
        /// </summary>
        PauseRecord = 0x4E,

        /// <summary>
        /// Reserved
        /// </summary>
        Reserved = 0x4F,

        /// <summary>
        /// Angle key
        /// </summary>
        Angle = 0x50,

        /// <summary>
        /// Sub-Picture key
        /// </summary>
        SubPicture = 0x51,

        /// <summary>
        /// Video on demand key
        /// </summary>
        VideoOndemand = 0x52,

        /// <summary>
        /// Electronic Program Guide key
        /// </summary>
        ElectronicProgramGuide = 0x53,

        /// <summary>
        /// Timer programming key
        /// </summary>
        TimerProgramming = 0x54,

        /// <summary>
        /// Initial Configuration key
        /// </summary>
        InitialConfiguration = 0x55,

        /// <summary>
        /// Select broadcast type key
        /// </summary>
        SelectBroadcastType = 0x56,

        /// <summary>
        /// Select sound presentation key
        /// </summary>
        SelectSoundPresentation = 0x57,

        /// <summary>
        /// Play function key
        /// </summary>
        PlayFunction = 0x60,

        /// <summary>
        /// Pause-Play function key
        /// </summary>
        PausePlayFunction = 0x61,

        /// <summary>
        /// Record function key
        /// </summary>
        RecordFunction = 0x62,

        /// <summary>
        /// Pause-Record function key
        /// </summary>
        PauseRecordFunction = 0x63,

        /// <summary>
        /// Stop function key
        /// </summary>
        StopFunction = 0x64,

        /// <summary>
        /// Mute function key
        /// </summary>
        MuteFunction = 0x65,

        /// <summary>
        /// Restore volume function key
        /// </summary>
        RestoreVolumeFunction = 0x66,

        /// <summary>
        /// Function key
        /// </summary>
        TuneFunction = 0x67,

        /// <summary>
        /// Select media function
        /// </summary>
        SelectMediaFunction = 0x68,

        /// <summary>
        /// Select A/V input function
        /// </summary>
        SelectAvInputFunction = 0x69,

        /// <summary>
        /// Select audio input function
        /// </summary>
        SelectAudioInputFunction = 0x6A,

        /// <summary>
        /// Power toggle function key
        /// </summary>
        PowerToggleFunction = 0x6B,

        /// <summary>
        /// Power off function key
        /// </summary>
        PowerOffFunction = 0x6C,

        /// <summary>
        /// Power on function key
        /// </summary>
        PowerOnFunction = 0x6D,

        /// <summary>
        /// F1 (Blue) key
        /// </summary>
        F1Blue = 0x71,

        /// <summary>
        /// F2 (Red) key
        /// </summary>
        F2Red = 0x72,

        /// <summary>
        /// F3 (Green) key
        /// </summary>
        F3Green = 0x73,

        /// <summary>
        /// F4 (Yellow) key
        /// </summary>
        F4Yellow = 0x74,

        /// <summary>
        /// F5 key
        /// </summary>
        F5 = 0x75,

        /// <summary>
        /// Data key
        /// </summary>
        Data = 0x76,
    }
}

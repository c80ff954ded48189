using System;

namespace BOSCommon.Client.Actions
{
    /// <summary>
    /// Client action: start a program or open a URL. Each platform reads only its own fields and
    /// acts when they are enabled.
    /// </summary>
    [Serializable]
    public class RunProgram2
    {
        public bool WinEnable { get; set; }
        public string WinProgramName { get; set; }
        public string WinProgramArguments { get; set; }
        public string WinWorkingDirectory { get; set; }

        /// <summary>Whether an Android device starts the app, opens the URL or does nothing.</summary>
        public AndroidProgStartEnable AndroidEnable { get; set; }
        public string AndroidProgramName { get; set; }
        public string AndroidUrl { get; set; }

        public bool IOSEnable { get; set; }
        public string IOSUrl { get; set; }
    }
}

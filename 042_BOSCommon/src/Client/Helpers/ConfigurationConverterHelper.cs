using System;
using System.Runtime.Serialization;

namespace BOSCommon.Client.Helpers
{
    /// <summary>
    /// Binary serialization of the configurator's settings file: the surrogate selector the
    /// formatter uses (no surrogates: the stored types are [Serializable] themselves).
    /// </summary>
    public static class ConfigurationConverterHelper
    {
        public static ISurrogateSelector SurrogateSelector { get; } = new SurrogateSelector();
    }
}

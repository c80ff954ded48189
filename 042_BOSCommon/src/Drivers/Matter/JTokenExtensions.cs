using System;
using Newtonsoft.Json.Linq;

namespace BOSCommon.Drivers.Matter
{
    public static class JTokenExtensions
    {
        /// <summary>The token read as T; a token that does not fit T throws MatterObjectSerializationException.</summary>
        public static T To<T>(this JToken token)
        {
            try
            {
                return token == null ? default : token.ToObject<T>();
            }
            catch (Exception e)
            {
                throw new MatterObjectSerializationException($"Cannot read {typeof(T).Name} from {token}.", e);
            }
        }
    }
}

/*
 * Base for library wrappers whose Scan and Clean commands differ only in the JSON-RPC namespace
 * prefix that the derived class supplies. Both methods are virtual and block until the call
 * completes.
 */
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;
using System;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcMediaLibrary : XbmcJsonRpcNamespace
    {
        #region Construction

        protected XbmcMediaLibrary(string libraryName, XbmcDriver client)
            : base(client)
        {
            // A null or empty name is rejected here, because it would yield method names such as
            // ".Scan".
            if (string.IsNullOrEmpty(libraryName))
            {
                throw new ArgumentException();
            }

            this.mLibraryName = libraryName;
        }

        #endregion Construction

        #region Public

        public virtual void Scan()
        {
            client.CallAsync(mLibraryName + ".Scan", null, 5000).GetAwaiter().GetResult();
        }

        public virtual void Clean()
        {
            client.CallAsync(mLibraryName + ".Clean", null, 5000).GetAwaiter().GetResult();
        }

        #endregion Public

        #region Fields

        private readonly string mLibraryName;

        #endregion Fields
    }
}

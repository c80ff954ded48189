using System;

namespace RenriLia.SMA.JsonRpc;

/// <summary>
/// Base class that holds the driver instance shared by the RPC helpers.
/// </summary>
public class SMAWebBoxJsonRpcNamespace {
    protected Driver.SMAWebBoxDriver client;

    /// <summary>
    /// Initializes a new instance of the <see cref="SMAWebBoxJsonRpcNamespace"/> class with the specified client.
    /// </summary>
    /// <param name="client">The client to be used with this SMAWebBoxRpc instance.</param>
    /// <exception cref="ArgumentNullException">
    /// Thrown when <paramref name="client"/> is <c>null</c>.
    /// </exception>
    protected SMAWebBoxJsonRpcNamespace(Driver.SMAWebBoxDriver client) {
        // Failing here means a derived instance never holds a null client.
        this.client = client ?? throw new ArgumentNullException("client");
    }
}

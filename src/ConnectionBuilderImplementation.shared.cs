/*
 * Builds an SDK connection from a connection string and wraps it in a ConnectionImplementation,
 * which also subscribes to USB-detach notifications.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IConnectionBuilder
  /// </summary>
  internal class ConnectionBuilderImplementation : IConnectionBuilder
  {
    public IConnection Build(string connectionString)
    {
      global::Zebra.Sdk.Comm.IConnection osCon = global::Zebra.Sdk.Comm.ConnectionBuilder.Build(connectionString);
      ConnectionImplementation connectionImpl = new ConnectionImplementation();
      connectionImpl.Initialize(osCon);
      return connectionImpl;
    }
  }
}

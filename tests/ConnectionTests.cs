/*
 * Checks that connections open against a stub printer listening on a loopback address, send bytes
 * and read back the stub's echo, and that bad descriptors, a refused port and a read on an
 * unopened connection raise ConnectionException. A connection is either built from a
 * "TCP:host:port" descriptor through ConnectionBuilder.Current or set up by calling Initialize
 * with "host:port" on Connection.Current. The assembly attribute runs every test in the project
 * one at a time, since tests share Current singletons and process environment variables.
 */
using System.Text;

using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LinkOS.Plugin.Tests
{
  public class ConnectionTests
  {
    static readonly byte[] Label = Encoding.ASCII.GetBytes("^XA^FDHello^FS^XZ");

    [Fact]
    public void BuiltConnectionWritesAndReads()
    {
      using StandInPrinter printer = new StandInPrinter("127.0.0.2");
      IConnection connection = ConnectionBuilder.Current.Build("TCP:127.0.0.2:" + printer.EndPoint.Port);
      Assert.False(connection.IsConnected);
      connection.Open();
      // Set after Open; these bound how long the reads below wait for the echo and for any
      // trailing bytes.
      connection.MaxTimeoutForRead = 2000;
      connection.TimeToWaitForMoreData = 100;
      connection.Write(Label);
      connection.WaitForData(2000);
      Assert.True(connection.BytesAvailable() > 0);
      // The assertions expect the stub to echo whatever it receives, so Read returns exactly
      // Label.
      Assert.Equal(Label, connection.Read());
      // Received shows the bytes reached the listener unchanged, not just that something came
      // back.
      Assert.Equal(Label, printer.Received);
      connection.Close();
      Assert.False(connection.IsConnected);
    }

    [Fact]
    public void CurrentConnectionInitializesFromString()
    {
      using StandInPrinter printer = new StandInPrinter("127.0.0.3");
      IConnection connection = Connection.Current;
      // Unlike the builder descriptor, Initialize takes the address without the "TCP:" prefix.
      connection.Initialize("127.0.0.3:" + printer.EndPoint.Port);
      connection.Open();
      // The last argument is a terminator matching the end of Label, so the read can end as soon
      // as the echo completes.
      Assert.Equal(Label, connection.SendAndWaitForResponse(Label, 2000, 5000, "^XZ"));
      connection.Close();
    }

    [Fact]
    public void ConnectionFailuresThrowConnectionException()
    {
      // A non-numeric port and an extra trailing field both fail when the descriptor is parsed,
      // before any socket is used.
      Assert.Throws<Zebra.Sdk.Comm.ConnectionException>(() => ConnectionBuilder.Current.Build("TCP:127.0.0.2:port"));
      Assert.Throws<Zebra.Sdk.Comm.ConnectionException>(() => ConnectionBuilder.Current.Build("127.0.0.2:9100:1"));

      // Disposing the stub stops its listener, so the port it had is expected to refuse the
      // connection.
      int closedPort;
      using (StandInPrinter gone = new StandInPrinter("127.0.0.2"))
        closedPort = gone.EndPoint.Port;
      IConnection refused = ConnectionBuilder.Current.Build("TCP:127.0.0.2:" + closedPort);
      Assert.Throws<Zebra.Sdk.Comm.ConnectionException>(() => refused.Open());
      Assert.Throws<Zebra.Sdk.Comm.ConnectionException>(() => refused.Read());
    }
  }
}

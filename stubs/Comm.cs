/*
 * Replacement for the printer SDK's connections (Zebra.Sdk.Comm), written from the plug-in's calls:
 * every kind is a TCP socket to the printer's endpoint, which for Bluetooth and USB is the loopback
 * endpoint of the stand-in device. Every failure is a ConnectionException that names the kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Android.Bluetooth;
using Android.Hardware.Usb;

namespace Zebra.Sdk.Comm
{
  public interface IConnection
  {
    bool IsConnected { get; }
    int MaxTimeoutForRead { get; set; }
    int TimeToWaitForMoreData { get; set; }
    void Open();
    void Close();
    void Write(byte[] data);
    byte[] Read();
    int BytesAvailable();
    void WaitForData(int maxTimeout);
    byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator);
  }

  public class ConnectionException : Exception
  {
    public ConnectionException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
  }

  public abstract class StreamConnection : IConnection
  {
    Socket socket;

    public bool IsConnected => socket != null && socket.Connected;

    public int MaxTimeoutForRead { get; set; } = 5000;

    public int TimeToWaitForMoreData { get; set; } = 500;

    /// <summary>Names the kind and the target in every error message.</summary>
    protected abstract string Description { get; }

    protected abstract EndPoint Target();

    protected ConnectionException Failure(string what, Exception cause = null)
    {
      return new ConnectionException(Description + " " + what + (cause == null ? "" : ": " + cause.Message), cause);
    }

    public void Open()
    {
      if (IsConnected)
        return;
      EndPoint target = Target();
      Socket opened = new Socket(SocketType.Stream, ProtocolType.Tcp);
      try
      {
        opened.Connect(target);
      }
      catch (SocketException ex)
      {
        opened.Dispose();
        throw Failure("could not be opened", ex);
      }
      socket = opened;
    }

    public virtual void Close()
    {
      try
      {
        socket?.Close();
      }
      catch (Exception ex)
      {
        throw Failure("could not be closed", ex);
      }
      finally
      {
        socket = null;
      }
    }

    Socket OpenSocket()
    {
      if (!IsConnected)
        throw Failure("is not open");
      return socket;
    }

    public void Write(byte[] data)
    {
      try
      {
        OpenSocket().Send(data);
      }
      catch (SocketException ex)
      {
        throw Failure("could not write", ex);
      }
    }

    public byte[] Read()
    {
      return Receive(MaxTimeoutForRead, TimeToWaitForMoreData, null);
    }

    public int BytesAvailable()
    {
      return OpenSocket().Available;
    }

    public void WaitForData(int maxTimeout)
    {
      OpenSocket().Poll(maxTimeout * 1000, SelectMode.SelectRead);
    }

    public byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator)
    {
      Write(dataToSend);
      return Receive(initialResponseTimeout, responseCompletionTimeout, terminator);
    }

    /// <summary>
    /// Waits up to firstTimeout for data, then keeps reading while more comes within moreTimeout,
    /// until the peer closes or the terminator has been read.
    /// </summary>
    byte[] Receive(int firstTimeout, int moreTimeout, string terminator)
    {
      Socket open = OpenSocket();
      MemoryStream received = new MemoryStream();
      byte[] buffer = new byte[4096];
      try
      {
        for (int wait = firstTimeout; open.Poll(wait * 1000, SelectMode.SelectRead); wait = moreTimeout)
        {
          int count = open.Receive(buffer);
          received.Write(buffer, 0, count);
          if (count == 0 || (terminator != null && Encoding.UTF8.GetString(received.ToArray()).Contains(terminator)))
            break;
        }
      }
      catch (SocketException ex)
      {
        throw Failure("could not read", ex);
      }
      return received.ToArray();
    }
  }

  public class TcpConnection : StreamConnection
  {
    readonly string address;
    readonly int port;

    public TcpConnection(string address, int port)
    {
      this.address = address;
      this.port = port;
    }

    protected override string Description => "TCP connection to " + address + ":" + port;

    protected override EndPoint Target() => new DnsEndPoint(address, port);
  }

  public class BluetoothConnection : StreamConnection
  {
    readonly string macAddress;

    public BluetoothConnection(string macAddress)
    {
      this.macAddress = macAddress;
    }

    protected override string Description => "Bluetooth connection to " + macAddress;

    protected override EndPoint Target()
    {
      BluetoothDevice device = BluetoothAdapter.DefaultAdapter.BondedDevices.FirstOrDefault(bonded => bonded.Address == macAddress);
      return device?.EndPoint ?? throw Failure("could not be opened: no bonded device has this address");
    }
  }

  public class UsbConnection : StreamConnection
  {
    readonly UsbDevice device;

    public UsbConnection(UsbManager manager, UsbDevice device)
    {
      Manager = manager;
      this.device = device;
    }

    public UsbManager Manager { get; }

    public string DeviceName => device.DeviceName;

    protected override string Description => "USB connection to " + DeviceName;

    bool Attached => Manager.DeviceList.ContainsKey(DeviceName);

    protected override EndPoint Target()
    {
      if (!Attached)
        throw Failure("could not be opened: the device is not attached");
      if (!Manager.HasPermission(device))
        throw Failure("could not be opened: no permission to communicate with the device");
      return device.EndPoint;
    }

    /// <summary>An open connection to a device that has been unplugged closes, but reports that it failed.</summary>
    public override void Close()
    {
      bool wasOpen = IsConnected;
      base.Close();
      if (wasOpen && !Attached)
        throw Failure("could not be closed: the device is not attached");
    }
  }

  public static class ConnectionBuilder
  {
    /// <summary>TCP:host:port, TCP:host (port 9100), host:port, host or BT:mac; it does not open.</summary>
    public static IConnection Build(string connectionString)
    {
      string[] parts = (connectionString ?? "").Split(':');
      if (parts[0] == "BT" && connectionString.Length > 3)
        return new BluetoothConnection(connectionString.Substring(3));
      int first = parts[0] == "TCP" ? 1 : 0;
      int port = 9100;
      if (parts.Length - first < 1 || parts.Length - first > 2 || parts[first] == ""
        || (parts.Length - first == 2 && (!int.TryParse(parts[first + 1], out port) || port < 1 || port > 65535)))
        throw new ConnectionException("Invalid connection string: " + connectionString);
      return new TcpConnection(parts[first], port);
    }
  }
}

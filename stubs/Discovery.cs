/*
 * Replacement for the printer SDK's discovery (Zebra.Sdk.Printer.Discovery), written from the
 * plug-in's calls. Every search is synchronous: FoundPrinter once for each printer, then
 * DiscoveryFinished, or DiscoveryError alone when an argument is bad. A network search sends a UDP
 * request to each target's discovery port, and every answer within the timeout is a printer: its
 * address and the TCP port that it answered with. Settings (environment variables): DISCOVERY_PORT
 * (4201), DISCOVERY_BROADCAST_ADDRESS and DISCOVERY_MULTICAST_ADDRESS (both 127.0.0.1).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Android.Bluetooth;
using Android.Content;
using Android.Hardware.Usb;
using Zebra.Sdk.Comm;

namespace Zebra.Sdk.Printer.Discovery
{
  public interface IDiscoveryHandler
  {
    void FoundPrinter(DiscoveredPrinter printer);
    void DiscoveryFinished();
    void DiscoveryError(string message);
  }

  public abstract class DiscoveredPrinter
  {
    protected DiscoveredPrinter(string address)
    {
      Address = address;
    }

    public string Address { get; }

    /// <summary>A new, unopened connection to the printer on every get.</summary>
    public abstract IConnection Connection { get; }
  }

  public class DiscoveredPrinterNetwork : DiscoveredPrinter
  {
    readonly int port;

    public DiscoveredPrinterNetwork(string address, int port) : base(address)
    {
      this.port = port;
    }

    public override IConnection Connection => new TcpConnection(Address, port);
  }

  public class DiscoveredPrinterBluetooth : DiscoveredPrinter
  {
    public DiscoveredPrinterBluetooth(string address, string friendlyName) : base(address)
    {
      FriendlyName = friendlyName;
    }

    public string FriendlyName { get; }

    public override IConnection Connection => new BluetoothConnection(Address);
  }

  public class DiscoveredPrinterUsb : DiscoveredPrinter
  {
    public DiscoveredPrinterUsb(UsbDevice device, UsbManager manager) : base(device.DeviceName)
    {
      Device = device;
      Manager = manager;
    }

    public UsbDevice Device { get; }

    public UsbManager Manager { get; }

    public override IConnection Connection => new UsbConnection(Manager, Device);
  }

  public static class NetworkDiscoverer
  {
    internal static int DiscoveryPort => int.Parse(Environment.GetEnvironmentVariable("DISCOVERY_PORT") ?? "4201");

    static IPAddress Setting(string name) => IPAddress.Parse(Environment.GetEnvironmentVariable(name) ?? "127.0.0.1");

    public static void FindPrinters(IDiscoveryHandler handler)
    {
      Search(handler, () => new[] { Setting("DISCOVERY_BROADCAST_ADDRESS"), Setting("DISCOVERY_MULTICAST_ADDRESS") }, 1, 3000);
    }

    public static void FindPrinters(IDiscoveryHandler handler, List<string> printersToFind, int waitForResponsesTimeout)
    {
      Search(handler, () => printersToFind.Select(Resolve), 1, waitForResponsesTimeout);
    }

    public static void DirectedBroadcast(IDiscoveryHandler handler, string ipAddress, int waitForResponsesTimeout)
    {
      Search(handler, () => new[] { Resolve(ipAddress) }, 1, waitForResponsesTimeout);
    }

    public static void LocalBroadcast(IDiscoveryHandler handler, int waitForResponsesTimeout)
    {
      Search(handler, () => new[] { Setting("DISCOVERY_BROADCAST_ADDRESS") }, 1, waitForResponsesTimeout);
    }

    public static void Multicast(IDiscoveryHandler handler, int hops, int waitForResponsesTimeout)
    {
      Search(handler, () => new[] { Setting("DISCOVERY_MULTICAST_ADDRESS") }, hops, waitForResponsesTimeout);
    }

    /// <summary>subnetRange is a.b.c.* (1 to 254), a.b.c.d-e or a.b.c.d.</summary>
    public static void SubnetSearch(IDiscoveryHandler handler, string subnetRange, int waitForResponsesTimeout)
    {
      Search(handler, () =>
      {
        string[] parts = subnetRange.Split('.');
        string[] ends = parts[3] == "*" ? new[] { "1", "254" } : parts[3].Split('-');
        if (parts.Length != 4 || ends.Length > 2)
          throw new FormatException("Invalid subnet range: " + subnetRange);
        int first = byte.Parse(ends[0]);
        return Enumerable.Range(first, byte.Parse(ends[ends.Length - 1]) - first + 1)
          .Select(last => new IPAddress(new[] { byte.Parse(parts[0]), byte.Parse(parts[1]), byte.Parse(parts[2]), (byte)last })).ToList();
      }, 1, waitForResponsesTimeout);
    }

    static IPAddress Resolve(string name)
    {
      return Dns.GetHostAddresses(name).First(address => address.AddressFamily == AddressFamily.InterNetwork);
    }

    static void Search(IDiscoveryHandler handler, Func<IEnumerable<IPAddress>> targets, int hops, int timeout)
    {
      List<IPAddress> addresses;
      try
      {
        addresses = targets().ToList();
      }
      catch (Exception ex)
      {
        handler.DiscoveryError(ex.Message);
        return;
      }
      using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true })
      {
        socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, hops);
        foreach (IPAddress address in addresses)
          socket.SendTo(Encoding.ASCII.GetBytes("discover"), new IPEndPoint(address, DiscoveryPort));
        HashSet<string> found = new HashSet<string>();
        byte[] answer = new byte[64];
        long deadline = Environment.TickCount64 + timeout;
        for (long left = timeout; left > 0 && socket.Poll((int)left * 1000, SelectMode.SelectRead); left = deadline - Environment.TickCount64)
        {
          EndPoint from = new IPEndPoint(IPAddress.Any, 0);
          int length = socket.ReceiveFrom(answer, ref from);
          string address = ((IPEndPoint)from).Address.ToString();
          if (int.TryParse(Encoding.ASCII.GetString(answer, 0, length), out int port) && found.Add(address))
            handler.FoundPrinter(new DiscoveredPrinterNetwork(address, port));
        }
      }
      handler.DiscoveryFinished();
    }
  }

  public static class BluetoothDiscoverer
  {
    /// <summary>Every bonded device is a printer.</summary>
    public static void FindPrinters(Context context, IDiscoveryHandler handler)
    {
      // This stub reports the bonded devices as printers without any Bluetooth scan, whereas the
      // real SDK's Bluetooth discovery searches for nearby devices.
      UsbDiscoverer.Report(context, handler, () => BluetoothAdapter.DefaultAdapter.BondedDevices.Select(device => new DiscoveredPrinterBluetooth(device.Address, device.Name)));
    }
  }

  public static class UsbDiscoverer
  {
    /// <summary>Every device attached to the context's USB manager is a printer.</summary>
    public static void FindPrinters(Context context, IDiscoveryHandler handler)
    {
      Report(context, handler, () =>
      {
        UsbManager manager = (UsbManager)context.GetSystemService(Context.UsbService);
        // Every attached device counts here, with no check that it is a printer, where the real
        // SDK reports only USB devices it recognizes as its own printers.
        return manager.DeviceList.Values.Select(device => new DiscoveredPrinterUsb(device, manager));
      });
    }

    internal static void Report(Context context, IDiscoveryHandler handler, Func<IEnumerable<DiscoveredPrinter>> printers)
    {
      if (context == null)
      {
        handler.DiscoveryError("Discovery needs an Android context");
        return;
      }
      foreach (DiscoveredPrinter printer in printers().ToList())
        handler.FoundPrinter(printer);
      handler.DiscoveryFinished();
    }
  }
}

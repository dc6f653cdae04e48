/*
 * Runs the network, Bluetooth and USB discoverers against stub printers on loopback addresses and
 * stub Android services. Each search goes through Discover, which subscribes to a handler from
 * DiscoveryHandlerFactory, collects found printers, and asserts that exactly one of finished or
 * error fired before the search call returned. Addresses reduces the result to sorted addresses,
 * and Printers starts several stubs that are stopped together. Tests change shared state:
 * environment variables that redirect broadcast and multicast, the default Bluetooth adapter's
 * bonded list and Wi-Fi locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Hardware.Usb;
using Android.Net.Wifi;
using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Stubs;
using Xunit;

namespace LinkOS.Plugin.Tests
{
  public class DiscoveryTests
  {
    /// <summary>Runs a search with a handler from the factory; exactly one of finished and error happens.</summary>
    static (List<IDiscoveredPrinter> Found, string Error) Discover(Action<IDiscoveryEventHandler> search)
    {
      IDiscoveryEventHandler handler = DiscoveryHandlerFactory.Current.GetInstance();
      List<IDiscoveredPrinter> found = new List<IDiscoveredPrinter>();
      string error = null;
      bool finished = false;
      // Every found event must name this same handler as its sender.
      handler.OnFoundPrinter += (sender, printer) => { Assert.Same(handler, sender); found.Add(printer); };
      handler.OnDiscoveryFinished += sender => finished = true;
      handler.OnDiscoveryError += (sender, message) => error = message;
      // The results are read right after this call, so the handler's events must all have fired
      // before the search returns.
      search(handler);
      // Finished with no error gives true versus false and passes; both or neither fail.
      Assert.NotEqual(finished, error != null);
      return (found, error);
    }

    static string[] Addresses(Action<IDiscoveryEventHandler> search)
    {
      // Sorting makes the comparisons independent of the order in which printers answer.
      return Discover(search).Found.Select(printer => printer.Address).OrderBy(address => address).ToArray();
    }

    /// <summary>Stand-in printers on the given addresses, stopped together.</summary>
    sealed class Printers : List<StandInPrinter>, IDisposable
    {
      /// <summary>
      /// Each address gets its own listening stub as soon as the list is built.
      /// </summary>
      public Printers(params string[] addresses) : base(addresses.Select(address => new StandInPrinter(address)))
      {
      }

      public void Dispose() => ForEach(printer => printer.Dispose());
    }

    [Fact]
    public void FindPrintersSearchesBroadcastAndMulticastAddresses()
    {
      using Printers printers = new Printers("127.0.0.2", "127.0.0.3", "127.0.0.4");
      // The variables point broadcast at .2 and multicast at .3, so .4 listens but is never
      // reached; LocalBroadcast below finds only the broadcast target.
      Environment.SetEnvironmentVariable("DISCOVERY_BROADCAST_ADDRESS", "127.0.0.2");
      Environment.SetEnvironmentVariable("DISCOVERY_MULTICAST_ADDRESS", "127.0.0.3");
      Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, Addresses(h => NetworkDiscoverer.Current.FindPrinters(h)));
      Assert.Equal(new[] { "127.0.0.2" }, Addresses(h => NetworkDiscoverer.Current.LocalBroadcast(h, 300)));
    }

    [Fact]
    public void FindPrintersByNameConnectsToFoundPrinter()
    {
      using Printers printers = new Printers("127.0.0.1", "127.0.0.3", "127.0.0.4");
      // Only the named hosts are searched, so the listening .4 stub is left out.
      List<IDiscoveredPrinter> found = Discover(h => NetworkDiscoverer.Current.FindPrinters(h, new[] { "127.0.0.1", "127.0.0.3" }, 300)).Found;
      Assert.Equal(new[] { "127.0.0.1", "127.0.0.3" }, found.Select(printer => printer.Address).OrderBy(address => address));
      IDiscoveredPrinter third = found.Single(printer => printer.Address == "127.0.0.3");
      Assert.IsAssignableFrom<IDiscoveredPrinterNetwork>(third);
      IConnection connection = third.Connection;
      connection.Open();
      Assert.Equal("~HS", Encoding.ASCII.GetString(connection.SendAndWaitForResponse(Encoding.ASCII.GetBytes("~HS"), 2000, 100)));
      connection.Close();
      // printers[1] is the .3 stub, by constructor order, which confirms the connection reached
      // the printer that was found.
      Assert.Equal("~HS", Encoding.ASCII.GetString(printers[1].Received));
    }

    [Fact]
    public void DirectedBroadcastAndSubnetSearchFindOnlyTheirTargets()
    {
      using Printers printers = new Printers("127.0.0.2", "127.0.0.3", "127.0.0.4");
      Assert.Equal(new[] { "127.0.0.3" }, Addresses(h => NetworkDiscoverer.Current.DirectedBroadcast(h, "127.0.0.3", 300)));
      Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, Addresses(h => NetworkDiscoverer.Current.SubnetSearch(h, "127.0.0.2-3", 300)));
      Assert.Equal(new[] { "127.0.0.2", "127.0.0.3", "127.0.0.4" }, Addresses(h => NetworkDiscoverer.Current.SubnetSearch(h, "127.0.0.*", 300)));
    }

    [Fact]
    public void MulticastHoldsTheWifiLockDuringTheSearch()
    {
      using Printers printers = new Printers("127.0.0.2", "127.0.0.3");
      Environment.SetEnvironmentVariable("DISCOVERY_MULTICAST_ADDRESS", "127.0.0.3");
      Application application = new Application();
      // The stub manager's Locks list lets the test see whether discovery holds a Wi-Fi lock.
      WifiManager wifi = (WifiManager)application.GetSystemService(Context.WifiService);
      bool heldDuringSearch = false;
      Assert.Equal(new[] { "127.0.0.3" }, Addresses(h =>
      {
        // The lock state is sampled inside the found callback, that is, while the search is still
        // running.
        h.OnFoundPrinter += (sender, printer) => heldDuringSearch = wifi.Locks.Single().IsHeld;
        NetworkDiscoverer.Current.Multicast(h, 2, application, 300);
      }));
      Assert.True(heldDuringSearch);
      // After the search returns, the same single lock must have been released.
      Assert.False(wifi.Locks.Single().IsHeld);
    }

    [Fact]
    public void BluetoothDiscoveryFindsBondedPrintersByName()
    {
      using StandInPrinter printer = new StandInPrinter("127.0.0.5");
      // The stub device carries the TCP stub's endpoint, so opening the found printer's connection
      // reaches that listener.
      BluetoothDevice device = new BluetoothDevice("00:07:4D:00:00:01", "Shipping label printer", printer.EndPoint);
      BluetoothAdapter.DefaultAdapter.BondedDevices.Add(device);
      try
      {
        IDiscoveredPrinterBluetooth found = (IDiscoveredPrinterBluetooth)Assert.Single(Discover(h => BluetoothDiscoverer.Current.FindPrinters(new Application(), h)).Found);
        Assert.Equal("00:07:4D:00:00:01", found.Address);
        Assert.Equal("Shipping label printer", found.FriendlyName);
        IConnection connection = found.Connection;
        connection.Open();
        Assert.Equal("~HI", Encoding.ASCII.GetString(connection.SendAndWaitForResponse(Encoding.ASCII.GetBytes("~HI"), 2000, 100)));
        connection.Close();
      }
      finally
      {
        // The default adapter is shared across tests, so the bonded device is removed even if an
        // assertion fails.
        BluetoothAdapter.DefaultAdapter.BondedDevices.Remove(device);
      }
    }

    [Fact]
    public void UsbPrinterNeedsPermissionAndClosesWhenDetached()
    {
      using StandInPrinter printer = new StandInPrinter("127.0.0.6");
      Application application = new Application();
      UsbManager manager = (UsbManager)application.GetSystemService(Context.UsbService);
      UsbDevice device = new UsbDevice("/dev/bus/usb/001/002", printer.EndPoint);
      manager.Attach(device);
      IDiscoveredPrinterUsb found = (IDiscoveredPrinterUsb)Assert.Single(Discover(h => UsbDiscoverer.Current.FindPrinters(application, h)).Found);
      Assert.Equal(device.DeviceName, found.Address);
      Assert.Same(device, found.Device);
      Assert.Same(manager, found.Manager);
      Assert.False(found.HasPermissionToCommunicate);
      IConnection connection = found.Connection;
      // Without permission Open fails, and the message must mention USB.
      Assert.Contains("USB", Assert.Throws<Zebra.Sdk.Comm.ConnectionException>(() => connection.Open()).Message);

      // The stub manager's answer decides whether RequestPermission grants access.
      manager.PermissionAnswer = true;
      found.RequestPermission(application);
      Assert.True(found.HasPermissionToCommunicate);
      connection.Open();
      Assert.True(connection.IsConnected);
      // Detaching the device must close the already open connection.
      manager.Detach(device);
      Assert.False(connection.IsConnected);
    }

    [Fact]
    public void DiscoveredPrintersCompareByAddress()
    {
      using Printers printers = new Printers("127.0.0.2", "127.0.0.3");
      // Ordering the printers themselves uses their CompareTo, which the ToString check below
      // shows follows the address.
      IDiscoveredPrinter[] first = Discover(h => NetworkDiscoverer.Current.SubnetSearch(h, "127.0.0.2-3", 300)).Found.OrderBy(printer => printer).ToArray();
      IDiscoveredPrinter again = Assert.Single(Discover(h => NetworkDiscoverer.Current.DirectedBroadcast(h, "127.0.0.2", 300)).Found);
      Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, first.Select(printer => printer.ToString()));
      // Printers from different searches are equal when their addresses match, so .2 from the
      // subnet search equals .2 from the directed broadcast.
      Assert.True(first[0].Equals(again));
      Assert.False(first[1].Equals(again));
      Assert.Equal(0, first[0].CompareTo(again));
      // Comparing with a non-printer, even one holding the same address text, throws instead of
      // returning an order.
      Assert.Throws<InvalidCastException>(() => first[0].CompareTo("127.0.0.2"));
    }

    [Fact]
    public void BadDiscoveryArgumentsEndInDiscoveryError()
    {
      // A null context must be reported through OnDiscoveryError rather than thrown.
      Assert.NotNull(Discover(h => BluetoothDiscoverer.Current.FindPrinters(null, h)).Error);
      Assert.NotNull(Discover(h => UsbDiscoverer.Current.FindPrinters(null, h)).Error);
      // A name too long to be a host name is refused before any DNS query leaves the machine.
      Assert.NotNull(Discover(h => NetworkDiscoverer.Current.FindPrinters(h, new[] { new string('x', 300) }, 300)).Error);
      // A range with only three octets is rejected as a discovery error.
      Assert.NotNull(Discover(h => NetworkDiscoverer.Current.SubnetSearch(h, "127.0.0", 300)).Error);
    }
  }
}

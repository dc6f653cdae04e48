/*
 * Exposes the SDK's network discovery modes: full search, named printers, directed and local
 * broadcast, multicast, and subnet search. Each mode wraps the caller's handler in a fresh SDK
 * adapter. The timeout arguments are passed to the SDK and default to 3000. Multicast alone needs
 * an Android context, which it uses to hold a Wi-Fi multicast lock around the SDK call.
 */
using System;
using System.Collections.Generic;

using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  using Zebra.Sdk.Printer.Discovery;
  /// <summary>
  /// INetworkDiscoverer
  /// </summary>
  internal class NetworkDiscovererImplementation : INetworkDiscoverer
  {
    /// <summary>
    /// Creates a new adapter for each call, so separate searches never share one adapter.
    /// </summary>
    private Zebra.Sdk.Printer.Discovery.IDiscoveryHandler GetAndroidHandler(Abstractions.IDiscoveryHandler handler)
    {
      return new AndroidDiscoveryHandlerImplementation() { Handler = handler };
    }

    public void DirectedBroadcast(Abstractions.IDiscoveryHandler discoveryHandler, string ipAddress, int waitForResponsesTimeout = 3000)
    {
      Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.DirectedBroadcast(GetAndroidHandler(discoveryHandler), ipAddress, waitForResponsesTimeout);
    }

    public void FindPrinters(Abstractions.IDiscoveryHandler discoveryHandler)
    {
      Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.FindPrinters(GetAndroidHandler(discoveryHandler));
    }

    public void FindPrinters(Abstractions.IDiscoveryHandler discoveryHandler, String[] printersToFind, int waitForResponsesTimeout = 3000)
    {
      // Copies the array into a List for the SDK overload; a null array makes AddRange throw
      // ArgumentNullException.
      List<String> printerList = new List<String>();
      printerList.AddRange(printersToFind);

      Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.FindPrinters(GetAndroidHandler(discoveryHandler), printerList, waitForResponsesTimeout);
    }

    public void LocalBroadcast(Abstractions.IDiscoveryHandler discoveryHandler, int waitForResponsesTimeout = 3000)
    {
      Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.LocalBroadcast(GetAndroidHandler(discoveryHandler), waitForResponsesTimeout);
    }

    public void Multicast(Abstractions.IDiscoveryHandler discoveryHandler, int hops, object androidContext, int waitForResponsesTimeout = 3000)
    {
      global::Android.Content.Context context = null;
      // Uses the same context handling as Bluetooth discovery, but here a null or non-Context
      // argument leaves context null, and the GetSystemService call then throws.
      if (androidContext != null)
      {
        Android.App.Application appContext = androidContext as Android.App.Application;
        if (appContext != null)
          context = appContext.ApplicationContext;
        else
          context = androidContext as global::Android.Content.Context;
      }
      Android.Net.Wifi.WifiManager wifi = (Android.Net.Wifi.WifiManager)context.GetSystemService(Android.Content.Context.WifiService);
      global::Android.Net.Wifi.WifiManager.MulticastLock multicastLock = wifi.CreateMulticastLock("printer_wifi_multicast_lock");
      // With reference counting, each Acquire needs its own matching Release.
      multicastLock.SetReferenceCounted(true);
      multicastLock.Acquire();
      // Release follows this call in a finally, so the lock is held for as long as this call takes
      // to return or throw.
      try
      {
        Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.Multicast(GetAndroidHandler(discoveryHandler), hops, waitForResponsesTimeout);
      }
      finally
      {
        multicastLock.Release();
      }
    }

    public void SubnetSearch(Abstractions.IDiscoveryHandler discoveryHandler, string subnetRange, int waitForResponsesTimeout = 3000)
    {
      Zebra.Sdk.Printer.Discovery.NetworkDiscoverer.SubnetSearch(GetAndroidHandler(discoveryHandler), subnetRange, waitForResponsesTimeout);
    }
  }
}

/*
 * Adapts the vendor SDK's discovery callbacks to the plug-in's handler: an instance is passed to
 * an SDK discovery call, and each callback is forwarded to the Handler it holds. Found printers
 * are first wrapped in the plug-in type that matches their SDK subtype, so callers receive
 * IDiscoveredPrinter objects rather than SDK ones.
 */
using System;

using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  using Zebra.Sdk.Printer.Discovery;
  /// <summary>
  /// IDiscoveryHandler
  /// </summary>
  internal class AndroidDiscoveryHandlerImplementation : Java.Lang.Object, IDiscoveryHandler
  {
    /// <summary>
    /// Plug-in handler that receives every forwarded callback; it has to be set before discovery
    /// starts, because each method dereferences it without a check.
    /// </summary>
    public LinkOS.Plugin.Abstractions.IDiscoveryHandler Handler { get; set; }

    public void DiscoveryError(string message)
    {
      Handler.DiscoveryError(message);
    }

    public void DiscoveryFinished()
    {
      Handler.DiscoveryFinished();
    }

    public void FoundPrinter(global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinter printer)
    {
      IDiscoveredPrinter mDiscoveredPrinter;
      // Picks the wrapper by the SDK object's runtime type; a printer that is not USB, Bluetooth
      // or network falls back to the base wrapper, which exposes only its address and connection.
      if( printer is global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinterUsb)
      {
        mDiscoveredPrinter = new DiscoveredPrinterUsbImplementation();
        ((DiscoveredPrinterUsbImplementation)mDiscoveredPrinter).Initialize(printer);
      }
      else if (printer is global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinterBluetooth)
      {
        mDiscoveredPrinter = new DiscoveredPrinterBluetoothImplementation();
        ((DiscoveredPrinterBluetoothImplementation)mDiscoveredPrinter).Initialize(printer);
      }
      else if (printer is global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinterNetwork)
      {
        mDiscoveredPrinter = new DiscoveredPrinterNetworkImplementation();
        ((DiscoveredPrinterNetworkImplementation)mDiscoveredPrinter).Initialize(printer);
      }
      else
      {
        mDiscoveredPrinter = new DiscoveredPrinterImplementation();
        ((DiscoveredPrinterImplementation)mDiscoveredPrinter).Initialize(printer);
      }

      Handler.FoundPrinter(mDiscoveredPrinter);
    }

  }
}

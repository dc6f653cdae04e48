/*
 * Bluetooth discovered printer that adds the SDK's friendly name to the inherited address and
 * connection. Initialize keeps the typed SDK object here and also hands it to the base class, so
 * both views refer to the same printer.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IDiscoveredPrinterBluetooth
  /// </summary>
  internal class DiscoveredPrinterBluetoothImplementation : DiscoveredPrinterImplementation, IDiscoveredPrinterBluetooth
  {
    private global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinterBluetooth innerPrinter;

    public string FriendlyName
    {
      get
      {
        return innerPrinter.FriendlyName;
      }
    }

    internal void Initialize(object os_DiscoveredPrinter)
    {
      innerPrinter = (Zebra.Sdk.Printer.Discovery.DiscoveredPrinterBluetooth) os_DiscoveredPrinter;
      BaseInitialize(innerPrinter);
    }
  }
}

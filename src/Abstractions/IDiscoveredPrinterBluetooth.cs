/*
 * A printer found over Bluetooth, which also carries a friendly name.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveredPrinterBluetooth : IDiscoveredPrinter
  {
    string FriendlyName { get; }
  }
}

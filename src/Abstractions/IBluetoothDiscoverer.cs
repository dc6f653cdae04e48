/*
 * Contract for finding Bluetooth printers, given an untyped Android context.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IBluetoothDiscoverer
  {
    void FindPrinters(object androidContext, IDiscoveryHandler handler);
  }
}

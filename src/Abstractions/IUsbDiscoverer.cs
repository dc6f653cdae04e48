/*
 * Contract for finding USB printers, given an untyped Android context.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IUsbDiscoverer
  {
    void FindPrinters(object androidContext, IDiscoveryHandler handler);
  }
}

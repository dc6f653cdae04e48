/*
 * Callback contract that a discovery search reports to: errors, each found printer, and
 * completion.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveryHandler
  {
    void DiscoveryError(string message);
    void DiscoveryFinished();
    void FoundPrinter(IDiscoveredPrinter discoveredPrinter);
  }
}

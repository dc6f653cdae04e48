/*
 * Lets discovery results be consumed as events: each delegate gets the sending handler plus, for
 * errors and finds, the message or printer.
 */
namespace LinkOS.Plugin.Abstractions
{
  public delegate void DiscoveryErrorHandler(IDiscoveryHandler sender, string message);

  public delegate void DiscoveryFinishedHandler(IDiscoveryHandler sender);

  public delegate void FoundPrinterHandler(IDiscoveryHandler sender, IDiscoveredPrinter discoveredPrinter);

  public interface IDiscoveryEventHandler : IDiscoveryHandler
  {
    event DiscoveryErrorHandler OnDiscoveryError;
    event DiscoveryFinishedHandler OnDiscoveryFinished;
    event FoundPrinterHandler OnFoundPrinter;
  }
}

/*
 * Turns discovery callbacks into instance events: each callback method raises the matching event
 * and passes this handler as the sender.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  internal class DiscoveryHandlerImplementation : IDiscoveryEventHandler
  {
    public event DiscoveryErrorHandler OnDiscoveryError;

    public event DiscoveryFinishedHandler OnDiscoveryFinished;

    public event FoundPrinterHandler OnFoundPrinter;

    public void DiscoveryError(string message)
    {
      CallDiscoveryError(this, message);
    }

    public void DiscoveryFinished()
    {
      CallDiscoveryFinished(this);
    }
    
    public void FoundPrinter(IDiscoveredPrinter discoveredPrinter)
    {
      CallFoundPrinter(this, discoveredPrinter);
    }

    /// <summary>
    /// Raising is skipped when nothing is subscribed, so a callback with no listeners is dropped
    /// instead of throwing.
    /// </summary>
    internal void CallDiscoveryError(IDiscoveryHandler sender, string message)
    {
      if (OnDiscoveryError != null)
      {
        OnDiscoveryError(sender, message);
      }
    }

    internal void CallDiscoveryFinished(IDiscoveryHandler sender)
    {
      if (OnDiscoveryFinished != null)
      {
        OnDiscoveryFinished(sender);
      }
    }

    internal void CallFoundPrinter(IDiscoveryHandler sender, IDiscoveredPrinter discoveredPrinter)
    {
      if (OnFoundPrinter != null)
      {
        OnFoundPrinter(sender, discoveredPrinter);
      }
    }
  }
}

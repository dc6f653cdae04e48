namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveryHandler
  {
    void DiscoveryError(string p0);
    void DiscoveryFinished();
    void FoundPrinter(IDiscoveredPrinter discoveredPrinter);
  }
}

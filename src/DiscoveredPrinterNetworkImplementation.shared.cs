using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IDiscoveredPrinterNetwork
  /// </summary>
  internal class DiscoveredPrinterNetworkImplementation : DiscoveredPrinterImplementation, IDiscoveredPrinterNetwork
  {
    
  }
}

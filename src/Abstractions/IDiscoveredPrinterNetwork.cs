/*
 * A printer found on the network; it adds no members.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveredPrinterNetwork : IDiscoveredPrinter
  {
  }
}

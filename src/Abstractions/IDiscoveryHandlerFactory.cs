/*
 * Contract that supplies an IDiscoveryEventHandler to subscribe to and pass to a search.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveryHandlerFactory
  {
    IDiscoveryEventHandler GetInstance();
  }
}

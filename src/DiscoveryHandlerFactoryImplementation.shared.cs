/*
 * Hands out a new DiscoveryHandlerImplementation on every call, so each search gets its own event
 * subscribers.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IDiscoveryHandlerFactory
  /// </summary>
  internal class DiscoveryHandlerFactoryImplementation : IDiscoveryHandlerFactory
  {
    public IDiscoveryEventHandler GetInstance()
    {
      return new DiscoveryHandlerImplementation();
    }
  }
}

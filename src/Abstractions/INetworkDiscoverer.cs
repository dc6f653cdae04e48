/*
 * Ways to search a network for printers, each reporting to an IDiscoveryHandler; every form but
 * the plain FindPrinters takes a wait-for-responses timeout that defaults to 3000, and Multicast
 * also takes a hop count and an Android context.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface INetworkDiscoverer
  {
    void DirectedBroadcast(IDiscoveryHandler discoveryHandler, string ipAddress, int waitForResponsesTimeout = 3000);
    void FindPrinters(IDiscoveryHandler discoveryHandler);
    void FindPrinters(IDiscoveryHandler discoveryHandler, string[] printersToFind, int waitForResponsesTimeout = 3000);
    void LocalBroadcast(IDiscoveryHandler discoveryHandler, int waitForResponsesTimeout = 3000);
    void Multicast(IDiscoveryHandler discoveryHandler, int hops, object androidContext, int waitForResponsesTimeout = 3000);
    void SubnetSearch(IDiscoveryHandler discoveryHandler, string subnetRange, int waitForResponsesTimeout = 3000);
  }
}

/*
 * Starts an SDK Bluetooth printer search after normalizing the supplied Android context, and
 * routes the SDK's callbacks through an adapter into the caller's handler.
 */
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  using Zebra.Sdk.Printer.Discovery;
  /// <summary>
  /// IBluetoothDiscoverer
  /// </summary>
  internal class BluetoothDiscovererImplementation : IBluetoothDiscoverer
  {
    public void FindPrinters(object androidContext, Abstractions.IDiscoveryHandler handler)
    {
      global::Android.Content.Context context = null;
      // An Application is replaced by its ApplicationContext; any other object is cast with as, so
      // a non-Context argument leaves context null, as does a null argument.
      if (androidContext != null)
      {
        Android.App.Application appContext = androidContext as Android.App.Application;
        if (appContext != null)
          context = appContext.ApplicationContext;
        else
          context = androidContext as global::Android.Content.Context;
      }
      Zebra.Sdk.Printer.Discovery.IDiscoveryHandler mDHandler = new AndroidDiscoveryHandlerImplementation() { Handler = handler };

      global::Zebra.Sdk.Printer.Discovery.BluetoothDiscoverer.FindPrinters(context, mDHandler);
    }
  }
}

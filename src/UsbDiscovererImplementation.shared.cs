/*
 * Starts an SDK USB printer search after normalizing the supplied Android context, and routes the
 * SDK's callbacks through an adapter into the caller's handler. It also registers a UsbReciever for
 * the USB-detach broadcast on that context, so open USB connections close when their printer goes.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IUsbDiscoverer
  /// </summary>
  internal class UsbDiscovererImplementation : IUsbDiscoverer
  {
    /// <summary>
    /// The last permission request's PendingIntent, set by DiscoveredPrinterUsbImplementation.
    /// </summary>
    internal static PendingIntent PermissionIntent;

    /// <summary>
    /// An Application is replaced by its ApplicationContext; any other object is cast with as, so
    /// a non-Context argument gives null, as does a null argument.
    /// </summary>
    internal static Context GetContext(object androidContext)
    {
      Context context = null;
      if (androidContext != null)
      {
        Application appContext = androidContext as Application;
        if (appContext != null)
          context = appContext.ApplicationContext;
        else
          context = androidContext as Context;
      }
      return context;
    }

    public void FindPrinters(object androidContext, Abstractions.IDiscoveryHandler handler)
    {
      Context context = GetContext(androidContext);
      context?.RegisterReceiver(new UsbReciever(), new IntentFilter(UsbManager.ActionUsbDeviceDetached));
      Zebra.Sdk.Printer.Discovery.IDiscoveryHandler mDHandler = new AndroidDiscoveryHandlerImplementation() { Handler = handler };

      global::Zebra.Sdk.Printer.Discovery.UsbDiscoverer.FindPrinters(context, mDHandler);
    }
  }
}

/*
 * Discovered USB printer that exposes the SDK device and USB manager, checks permission to
 * communicate, and asks the user for permission through a broadcast.
 */
using Android.Content;
using Android.App;
using Android.Hardware.Usb;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IDiscoveredPrinterUsb
  /// </summary>
  internal class DiscoveredPrinterUsbImplementation : DiscoveredPrinterImplementation, IDiscoveredPrinterUsb
  {
    private global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinterUsb innerPrinter;

    internal void Initialize(object os_DiscoveredPrinter)
    {
      innerPrinter = (Zebra.Sdk.Printer.Discovery.DiscoveredPrinterUsb)os_DiscoveredPrinter;
      BaseInitialize(innerPrinter);
    }

    public object Device
    {
      get
      {
        return innerPrinter.Device;
      }
    }

    public object Manager
    {
      get
      {
        return innerPrinter.Manager;
      }
    }

    /// <summary>
    /// Asks the USB manager on every read, so the value reflects a grant made after discovery.
    /// </summary>
    public bool HasPermissionToCommunicate
    {
      get
      {
        return innerPrinter.Manager.HasPermission(innerPrinter.Device);
      }
    }

    /// <summary>
    /// Stores the PendingIntent on UsbDiscovererImplementation and registers a new UsbReciever for
    /// the same action, so the system's answer to the permission dialog is broadcast to that
    /// receiver. The receiver is registered before the request is made. Each call registers another
    /// receiver.
    /// </summary>
    public void RequestPermission(object androidContext)
    {

      Context context = UsbDiscovererImplementation.GetContext(androidContext);

      // set up a receiver to receive the user's response
      UsbReciever mReceiver = new UsbReciever();

      UsbDiscovererImplementation.PermissionIntent = Android.App.PendingIntent.GetBroadcast(context, 0, new Android.Content.Intent("com.android.example.USB_PERMISSION"), 0);
      // register the BroadcastReceiver to handle the permission response, then request permission
      IntentFilter filter = new IntentFilter("com.android.example.USB_PERMISSION");
      context.RegisterReceiver(mReceiver, filter);

      innerPrinter.Manager.RequestPermission(innerPrinter.Device, UsbDiscovererImplementation.PermissionIntent);
    }
  }
}

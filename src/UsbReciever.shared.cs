/*
 * Receives USB broadcasts and raises OnUsbDetached with the device of each detach action; the
 * permission answers that it is also registered for need nothing from it.
 */
using System;

using Android.Content;
using Android.Hardware.Usb;

namespace LinkOS.Plugin
{
  internal class UsbReciever : BroadcastReceiver
  {
    public static event Action<UsbDevice> OnUsbDetached;

    public override void OnReceive(Context context, Intent intent)
    {
      if (intent.Action == UsbManager.ActionUsbDeviceDetached && OnUsbDetached != null)
      {
        OnUsbDetached((UsbDevice)intent.GetParcelableExtra(UsbManager.ExtraDevice));
      }
    }
  }
}

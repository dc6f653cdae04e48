/*
 * Stand-in for the Android platform (Java.Lang, Android.*): only the members that the plug-in and
 * the printer SDK replacement call, plus the few marked stand-in, which play the device or the
 * person at it. Broadcasts are delivered in-process to the receivers registered on a context.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Android.App;
using Android.Hardware.Usb;
using Android.Net.Wifi;

namespace Java.Lang
{
  public class Object : IDisposable
  {
    public virtual void Dispose()
    {
    }
  }
}

namespace Android.Content
{
  public class Context
  {
    public const string WifiService = "wifi";
    public const string UsbService = "usb";

    readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
    WifiManager wifiManager;
    UsbManager usbManager;

    public virtual Context ApplicationContext => this;

    public object GetSystemService(string name)
    {
      if (name == WifiService)
        return wifiManager ??= new WifiManager();
      if (name == UsbService)
        return usbManager ??= new UsbManager(this);
      return null;
    }

    public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
    {
      receivers.Add((receiver, filter));
      return null;
    }

    public void SendBroadcast(Intent intent)
    {
      foreach (var (receiver, filter) in receivers.ToArray())
        if (filter.Action == intent.Action)
          receiver.OnReceive(this, intent);
    }
  }

  public class Intent : Java.Lang.Object
  {
    readonly Dictionary<string, object> extras = new Dictionary<string, object>();

    public Intent(string action)
    {
      Action = action;
    }

    public string Action { get; }

    public Intent PutExtra(string name, object value)
    {
      extras[name] = value;
      return this;
    }

    public Intent PutExtras(Intent source)
    {
      foreach (var extra in source.extras)
        extras[extra.Key] = extra.Value;
      return this;
    }

    public object GetParcelableExtra(string name) => extras.GetValueOrDefault(name);
  }

  public class IntentFilter : Java.Lang.Object
  {
    public IntentFilter(string action)
    {
      Action = action;
    }

    public string Action { get; }
  }

  public abstract class BroadcastReceiver : Java.Lang.Object
  {
    public abstract void OnReceive(Context context, Intent intent);
  }
}

namespace Android.App
{
  using Android.Content;

  public class Application : Context
  {
  }

  public class PendingIntent : Java.Lang.Object
  {
    readonly Context context;
    readonly Intent intent;

    PendingIntent(Context context, Intent intent)
    {
      this.context = context;
      this.intent = intent;
    }

    public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, int flags) => new PendingIntent(context, intent);

    /// <summary>Broadcasts the intent through its context, with the extras of fillIn added.</summary>
    public void Send(Intent fillIn)
    {
      context.SendBroadcast(new Intent(intent.Action).PutExtras(intent).PutExtras(fillIn));
    }
  }
}

namespace Android.Hardware.Usb
{
  using Android.Content;

  public class UsbDevice : Java.Lang.Object
  {
    /// <summary>Stand-in: endPoint is where the printer behind this device listens.</summary>
    public UsbDevice(string deviceName, IPEndPoint endPoint)
    {
      DeviceName = deviceName;
      EndPoint = endPoint;
    }

    public string DeviceName { get; }

    public IPEndPoint EndPoint { get; }
  }

  public class UsbManager : Java.Lang.Object
  {
    public const string ExtraDevice = "device";
    public const string ExtraPermissionGranted = "permission";
    public const string ActionUsbDeviceDetached = "android.hardware.usb.action.USB_DEVICE_DETACHED";

    readonly Context context;
    readonly HashSet<string> permitted = new HashSet<string>();

    public UsbManager(Context context)
    {
      this.context = context;
    }

    public IDictionary<string, UsbDevice> DeviceList { get; } = new Dictionary<string, UsbDevice>();

    public bool HasPermission(UsbDevice device) => permitted.Contains(device.DeviceName);

    /// <summary>The person answers the dialog with PermissionAnswer; the answer is kept and sent back.</summary>
    public void RequestPermission(UsbDevice device, PendingIntent pendingIntent)
    {
      if (PermissionAnswer)
        permitted.Add(device.DeviceName);
      pendingIntent.Send(new Intent(null).PutExtra(ExtraDevice, device).PutExtra(ExtraPermissionGranted, PermissionAnswer));
    }

    /// <summary>Stand-in: the answer that the person gives to the permission dialog.</summary>
    public bool PermissionAnswer { get; set; }

    /// <summary>Stand-in: plugging a device in.</summary>
    public void Attach(UsbDevice device)
    {
      DeviceList[device.DeviceName] = device;
    }

    /// <summary>Stand-in: unplugging a device, which drops its permission and broadcasts the detach action.</summary>
    public void Detach(UsbDevice device)
    {
      DeviceList.Remove(device.DeviceName);
      permitted.Remove(device.DeviceName);
      context.SendBroadcast(new Intent(ActionUsbDeviceDetached).PutExtra(ExtraDevice, device));
    }
  }
}

namespace Android.Bluetooth
{
  public class BluetoothAdapter
  {
    public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

    /// <summary>Stand-in: pairing a device is adding it here.</summary>
    public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();
  }

  public class BluetoothDevice : Java.Lang.Object
  {
    /// <summary>Stand-in: endPoint is where the printer behind this device listens.</summary>
    public BluetoothDevice(string address, string name, IPEndPoint endPoint)
    {
      Address = address;
      Name = name;
      EndPoint = endPoint;
    }

    public string Address { get; }

    public string Name { get; }

    public IPEndPoint EndPoint { get; }
  }
}

namespace Android.Net.Wifi
{
  public class WifiManager : Java.Lang.Object
  {
    /// <summary>Stand-in: every lock made here, so that the device's multicast state can be seen.</summary>
    public List<MulticastLock> Locks { get; } = new List<MulticastLock>();

    public MulticastLock CreateMulticastLock(string tag)
    {
      MulticastLock multicastLock = new MulticastLock(tag);
      Locks.Add(multicastLock);
      return multicastLock;
    }

    public class MulticastLock : Java.Lang.Object
    {
      readonly string tag;
      bool referenceCounted = true;
      int count;

      internal MulticastLock(string tag)
      {
        this.tag = tag;
      }

      public bool IsHeld => count > 0;

      public void SetReferenceCounted(bool value)
      {
        referenceCounted = value;
      }

      public void Acquire()
      {
        count = referenceCounted ? count + 1 : 1;
      }

      public void Release()
      {
        if (referenceCounted && count == 0)
          throw new InvalidOperationException("MulticastLock under-locked " + tag);
        count = referenceCounted ? count - 1 : 0;
      }
    }
  }
}

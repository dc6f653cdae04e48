/*
 * Wraps a vendor SDK connection behind IConnection and forwards open, close, read, write and the
 * read timeouts to it. It is set up either from a connection string or from an existing SDK
 * connection object, and either path, and Open, subscribes to UsbReciever.OnUsbDetached until
 * Close, so a USB connection closes itself when its device is removed. Close absorbs USB-related
 * SDK errors by disposing the device entry, if it is still listed, instead of rethrowing.
 */
using System;

using Android.Hardware.Usb;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IConnection
  /// </summary>
  internal class ConnectionImplementation : IConnection
  {
    int timeToWaitAfterWrite = 60;
    int timeToWaitAfterRead = 10;

    /// <summary>
    /// SDK connection that every member delegates to; it is null until one of the Initialize
    /// overloads runs, so members called before that throw.
    /// </summary>
    Zebra.Sdk.Comm.IConnection internalConnection;

    public bool IsConnected
    {
      get
      {
        return internalConnection.IsConnected;
      }
    }

    public int BytesAvailable()
    {
      return internalConnection.BytesAvailable();
    }

    public void Close()
    {
      UsbReciever.OnUsbDetached -= UsbReciever_OnUsbDetached;
      try
      {
        internalConnection.Close();
      }
      catch (Zebra.Sdk.Comm.ConnectionException ex)
      {
        // Only a ConnectionException whose message mentions USB is absorbed. For a USB connection,
        // the device is looked up by name in the manager's device list and disposed if it is still
        // listed, which it is not once unplugged; a USB-message error on a non-USB connection is
        // swallowed. Any other ConnectionException is rethrown.
        if (ex.Message.Contains("USB"))
        {
          if (internalConnection is Zebra.Sdk.Comm.UsbConnection)
          {
            var conn = (Zebra.Sdk.Comm.UsbConnection)internalConnection;
            UsbManager manager = conn.Manager;
            string deviceName = conn.DeviceName;
            UsbDevice device;
            if (manager.DeviceList.TryGetValue(deviceName, out device))
              device.Dispose();
          }
        }
        else
        {
          throw ex;
        }
      }
    }

    public void Initialize(string connectionString)
    {
      internalConnection = global::Zebra.Sdk.Comm.ConnectionBuilder.Build(connectionString);
      // The subscription to the static event holds a reference to this instance until Close removes
      // it; a repeated call or Open replaces it instead of adding another.
      UsbReciever.OnUsbDetached -= UsbReciever_OnUsbDetached;
      UsbReciever.OnUsbDetached += UsbReciever_OnUsbDetached;
    }

    /// <summary>
    /// Runs on every USB detach, but closes this connection only when it is a USB connection and
    /// the detached device's name matches its device name; unplugging a different printer leaves it
    /// open.
    /// </summary>
    void UsbReciever_OnUsbDetached(UsbDevice device)
    {
      if (internalConnection is Zebra.Sdk.Comm.UsbConnection)
      {
        string nameOfDevice = ((Zebra.Sdk.Comm.UsbConnection)internalConnection).DeviceName;
        if (device.DeviceName == nameOfDevice)
        {
          Close();
        }
      }
    }

    /// <summary>
    /// Accepts the SDK connection typed as object; the cast throws InvalidCastException if the
    /// object is not a Zebra IConnection.
    /// </summary>
    internal void Initialize(object OS_Connection)
    {
      internalConnection = (global::Zebra.Sdk.Comm.IConnection)OS_Connection;
      UsbReciever.OnUsbDetached -= UsbReciever_OnUsbDetached;
      UsbReciever.OnUsbDetached += UsbReciever_OnUsbDetached;
    }


    internal global::Zebra.Sdk.Comm.IConnection InternalConnection
    {
      get
      {
        return internalConnection;
      }
    }

    /// <summary>
    /// Unlike the two wait-after properties below, these read timeouts are stored on the SDK
    /// connection itself.
    /// </summary>
    public int MaxTimeoutForRead
    {
      get
      {
        return internalConnection.MaxTimeoutForRead;
      }

      set
      {
        internalConnection.MaxTimeoutForRead = value;
      }
    }

    public int TimeToWaitForMoreData
    {
      get
      {
        return internalConnection.TimeToWaitForMoreData;
      }

      set
      {
        internalConnection.TimeToWaitForMoreData = value;
      }
    }

    public int TimeToWaitAfterWrite
    {
      get
      {
        return timeToWaitAfterWrite;
      }
      set
      {
        timeToWaitAfterWrite = value;
      }
    }

    public int TimeToWaitAfterRead
    {
      get
      {
        return timeToWaitAfterRead;
      }
      set
      {
        timeToWaitAfterRead = value;
      }
    }

    public void Open()
    {
      UsbReciever.OnUsbDetached -= UsbReciever_OnUsbDetached;
      UsbReciever.OnUsbDetached += UsbReciever_OnUsbDetached;
      internalConnection.Open();
    }

    public byte[] Read()
    {
      return internalConnection.Read();
    }

    public byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator = null)
    {
      return internalConnection.SendAndWaitForResponse(dataToSend, initialResponseTimeout, responseCompletionTimeout, terminator);
    }

    public void WaitForData(int maxTimeout)
    {
      internalConnection.WaitForData(maxTimeout);
    }

    public void Write(byte[] data)
    {
      internalConnection.Write(data);
    }


  }
}

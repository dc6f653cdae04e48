/*
 * Stand-in for a label printer (a device): on one loopback address it keeps every byte that it
 * receives over TCP and echoes it back, and answers each UDP datagram on the discovery port with its
 * TCP port. It runs in-process until disposed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Zebra.Sdk.Printer.Discovery;

namespace Stubs
{
  public sealed class StandInPrinter : IDisposable
  {
    readonly Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    readonly Socket discovery = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
    readonly List<byte> received = new List<byte>();

    public StandInPrinter(string address)
    {
      listener.Bind(new IPEndPoint(IPAddress.Parse(address), 0));
      listener.Listen();
      discovery.Bind(new IPEndPoint(IPAddress.Parse(address), NetworkDiscoverer.DiscoveryPort));
      Start(Serve);
      Start(AnswerDiscovery);
    }

    public IPEndPoint EndPoint => (IPEndPoint)listener.LocalEndPoint;

    /// <summary>Every byte received over TCP so far.</summary>
    public byte[] Received
    {
      get
      {
        lock (received)
          return received.ToArray();
      }
    }

    static void Start(ThreadStart work)
    {
      new Thread(work) { IsBackground = true }.Start();
    }

    void Serve()
    {
      try
      {
        while (true)
        {
          Socket client = listener.Accept();
          Start(() => Echo(client));
        }
      }
      catch (SocketException)
      {
      }
      catch (ObjectDisposedException)
      {
      }
    }

    void Echo(Socket client)
    {
      using (client)
      {
        byte[] buffer = new byte[4096];
        try
        {
          for (int count; (count = client.Receive(buffer)) > 0; client.Send(buffer, count, SocketFlags.None))
            lock (received)
              received.AddRange(new ArraySegment<byte>(buffer, 0, count));
        }
        catch (SocketException)
        {
        }
      }
    }

    void AnswerDiscovery()
    {
      byte[] port = Encoding.ASCII.GetBytes(EndPoint.Port.ToString());
      byte[] request = new byte[64];
      try
      {
        while (true)
        {
          EndPoint from = new IPEndPoint(IPAddress.Any, 0);
          discovery.ReceiveFrom(request, ref from);
          discovery.SendTo(port, from);
        }
      }
      catch (SocketException)
      {
      }
      catch (ObjectDisposedException)
      {
      }
    }

    public void Dispose()
    {
      listener.Close();
      discovery.Close();
    }
  }
}

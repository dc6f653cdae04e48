// Finds a stand-in printer on loopback with the plug-in, sends it a short label and prints its answer.
using System;
using System.Text;

using LinkOS.Plugin;
using LinkOS.Plugin.Abstractions;
using Stubs;

using (StandInPrinter standIn = new StandInPrinter("127.0.0.1"))
{
  IDiscoveryEventHandler handler = DiscoveryHandlerFactory.Current.GetInstance();
  handler.OnFoundPrinter += (sender, printer) =>
  {
    Console.WriteLine("Found printer at " + printer.Address);
    IConnection connection = printer.Connection;
    connection.Open();
    byte[] answer = connection.SendAndWaitForResponse(Encoding.ASCII.GetBytes("^XA^FO50,50^FDHello^FS^XZ"), 1000, 200, "^XZ");
    Console.WriteLine("Printer answered: " + Encoding.ASCII.GetString(answer));
    connection.Close();
  };
  handler.OnDiscoveryError += (sender, message) => Console.WriteLine("Discovery failed: " + message);
  NetworkDiscoverer.Current.FindPrinters(handler);
}

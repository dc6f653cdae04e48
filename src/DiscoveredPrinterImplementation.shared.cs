/*
 * Base wrapper over an SDK discovered printer that exposes its address and a fresh plug-in
 * connection. Ordering and equality go by address alone, so two wrappers built separately for one
 * printer compare equal. Subclasses store their typed SDK object and call BaseInitialize so the
 * inherited members work.
 */
using System;
using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IDiscoveredPrinter
  /// </summary>
  internal class DiscoveredPrinterImplementation : IDiscoveredPrinter
  {
    private global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinter innerPrinter;

    public string Address
    {
      get
      {
        return innerPrinter.Address;
      }
    }

    /// <summary>
    /// Each get builds a new ConnectionImplementation around the SDK printer's connection, which
    /// adds one more USB-detach subscription each time.
    /// </summary>
    public IConnection Connection
    {
      get
      {
        ConnectionImplementation impl = new ConnectionImplementation();
        impl.Initialize(innerPrinter.Connection);
        return impl;
      }
    }

    /// <summary>
    /// Compares the address strings; any object that is not an IDiscoveredPrinter, including null,
    /// throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is IDiscoveredPrinter)
      {
        IDiscoveredPrinter anotherPrinter = (IDiscoveredPrinter)obj;
        return this.Address.CompareTo(anotherPrinter.Address);

      }
      else
      {
        throw new InvalidCastException();
      }
    }

    public bool Equals(IDiscoveredPrinter other)
    {
      return this.Address == other.Address;
    }

    public override string ToString()
    {
      return innerPrinter.Address;
    }

    protected void BaseInitialize(global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinter os_DiscoveredPrinter)
    {
      innerPrinter = os_DiscoveredPrinter;
    }

    internal void Initialize(global::Zebra.Sdk.Printer.Discovery.DiscoveredPrinter os_DiscoveredPrinter)
    {
      innerPrinter = os_DiscoveredPrinter;
    }
  }
}

/*
 * A printer found by discovery, with its address and a connection, comparable and equatable.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveredPrinter : System.IComparable, System.IEquatable<IDiscoveredPrinter>
  {
    string Address { get; }
    IConnection Connection { get; }
  }
}

/*
 * Contract that turns a connection string into an IConnection.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IConnectionBuilder
  {
    IConnection Build(string connectionString);
  }
}

/*
 * A printer found over USB, exposing untyped device and manager objects and its communication
 * permission.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IDiscoveredPrinterUsb : IDiscoveredPrinter
  {
    object Device { get; }
    object Manager { get; }
    bool HasPermissionToCommunicate { get; }
    void RequestPermission(object androidContext);
  }
}

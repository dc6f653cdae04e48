/*
 * Type for printer status, implemented by PrinterStatusImplementation, with no members of its own.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IPrinterStatus
  {
  }
}

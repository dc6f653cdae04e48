/*
 * Type for a printer, implemented by ZebraPrinterImplementation, with no members of its own.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IZebraPrinter
  {
  }
}

/*
 * Type for a printer factory, implemented by ZebraPrinterFactoryImplementation, with no members of
 * its own.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IZebraPrinterFactory
  {
  }
}

/*
 * Type for printer utilities, implemented by PrinterUtilImplementation, with no members of its
 * own.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IPrinterUtil
  {
  }
}

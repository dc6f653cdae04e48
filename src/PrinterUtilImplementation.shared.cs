using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IPrinterUtil
  /// </summary>
  internal class PrinterUtilImplementation : IPrinterUtil
  {
  }
}

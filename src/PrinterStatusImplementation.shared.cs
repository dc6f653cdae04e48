using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IPrinterStatus
  /// </summary>
  internal class PrinterStatusImplementation : IPrinterStatus
  {
  }
}

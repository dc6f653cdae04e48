using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IZebraPrinter
  /// </summary>
  internal class ZebraPrinterImplementation : IZebraPrinter
  {
  }
}

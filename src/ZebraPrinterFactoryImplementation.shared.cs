using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// IZebraPrinterFactory
  /// </summary>
  internal class ZebraPrinterFactoryImplementation : IZebraPrinterFactory
  {
  }
}

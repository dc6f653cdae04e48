using System;

using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// Pass-through wrapper over the platform implementation of IDiscoveryHandler
  /// </summary>
  public class DiscoveryHandler
  {
    private static Lazy<IDiscoveryHandler> Implementation = new Lazy<IDiscoveryHandler>(() => Create(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public delegate void DiscoveryErrorHandler(object sender, string message);

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public delegate void DiscoveryFinishedHandler(object sender);

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public delegate void FoundPrinterHandler(object sender, IDiscoveredPrinter discoveredPrinter);

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public static event DiscoveryErrorHandler OnDiscoveryError;

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public static event DiscoveryFinishedHandler OnDiscoveryFinished;

    [Obsolete("Use IDiscoveryEventHandler instance events", true)]
    public static event FoundPrinterHandler OnFoundPrinter;

    /// <summary>
    /// Static Singleton accessor for this plug-in
    /// </summary>
    public static IDiscoveryHandler Current
    {
      get
      {
        var ret = Implementation.Value;
        if (ret == null)
        {
          throw NotImplementedInReferenceAssembly();
        }
        return ret;
      }
    }

    static IDiscoveryHandler Create()
    {
#if __ANDROID__
      return new LinkOS.Plugin.DiscoveryHandlerImplementation();
#elif __IOS__
      return new LinkOS.Plugin.DiscoveryHandlerImplementation();
#elif NETFX_CORE
      return new LinkOS.Plugin.DiscoveryHandlerImplementation();
#else
      return null;
#endif
    }

    internal static Exception NotImplementedInReferenceAssembly()
    {
      return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
    }
  }
}

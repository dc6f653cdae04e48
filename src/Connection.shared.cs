using System;

using LinkOS.Plugin.Abstractions;

namespace LinkOS.Plugin
{
  /// <summary>
  /// Pass-through wrapper over the platform implementation of IConnection
  /// </summary>
  public class Connection
  {
    private static Lazy<IConnection> Implementation = new Lazy<IConnection>(() => Create(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

    /// <summary>
    /// Static Singleton accessor for this plug-in
    /// </summary>
    public static IConnection Current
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

    static IConnection Create()
    {
#if __ANDROID__
      return new LinkOS.Plugin.ConnectionImplementation();
#elif __IOS__
      return new LinkOS.Plugin.ConnectionImplementation();
#elif NETFX_CORE
      return new LinkOS.Plugin.ConnectionImplementation();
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

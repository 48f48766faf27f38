using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The C++/CLI runtime's implementation details that the module's start-up code uses
namespace CrtImplementationDetails
{
  /// <summary>
  /// Thrown when this module's start-up fails. The message is the error text recorded for the stage
  /// that was running at the time.
  /// </summary>
  internal class ModuleLoadException : Exception
  {
    public ModuleLoadException(string message)
      : base(message)
    {
    }

    public ModuleLoadException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

  /// <summary>
  /// Used when cleanup after a failed load throws as well. InnerException keeps the original load
  /// failure.
  /// </summary>
  internal class ModuleLoadExceptionHandlerException : ModuleLoadException
  {
    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
      : base(message, innerException)
    {
      this.NestedException = nestedException;
    }

    /// <summary>
    /// The exception raised during cleanup. It is null when the thrown object was not an Exception.
    /// </summary>
    public Exception NestedException { get; }
  }

  // Runs the module's teardown handlers when the domain unloads or the process exits
  internal class ModuleUninitializer
  {
    /// <summary>
    /// One shared instance. Handlers are added to it during module registration.
    /// </summary>
    internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

    /// <summary>
    /// The handler is attached to both events, so it can run twice in one process. Handlers must
    /// guard against a second call, as OnDomainUnload does.
    /// </summary>
    public void AddHandler(EventHandler handler)
    {
      AppDomain.CurrentDomain.DomainUnload += handler;
      AppDomain.CurrentDomain.ProcessExit += handler;
    }
  }

  // Its module is this module
  internal class ThisModule
  {
  }

  /// <summary>
  /// The reset methods set every progress field to this single value.
  /// </summary>
  internal enum Progress
  {
    cie,
  }

  // Its first 8 bytes are the GCHandle of the module's current error message
  [NativeCppClass]
  [StructLayout(LayoutKind.Sequential, Size = 8)]
  internal struct LanguageSupport
  {
    private long value;
  }
}

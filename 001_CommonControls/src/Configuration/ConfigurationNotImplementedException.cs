namespace CommonControls.Configuration {
  using System;
  using System.Runtime.CompilerServices;

  public class ConfigurationNotImplementedException : Exception {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ConfigurationNotImplementedException(string message)
      : base(message) {
    }
  }
}

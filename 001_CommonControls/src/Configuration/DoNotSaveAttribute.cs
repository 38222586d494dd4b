namespace CommonControls.Configuration {
  using System;

  // A property marked with it is loaded (or takes its DefaultValue) but is never written to the settings file.
  [AttributeUsage(AttributeTargets.Property)]
  public class DoNotSaveAttribute : Attribute {
  }
}

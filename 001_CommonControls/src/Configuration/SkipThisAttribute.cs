namespace CommonControls.Configuration {
  using System;

  // A property marked with it is neither loaded from nor saved to the settings file.
  [AttributeUsage(AttributeTargets.Property)]
  public class SkipThisAttribute : Attribute {
  }
}

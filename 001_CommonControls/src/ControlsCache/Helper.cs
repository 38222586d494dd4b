// Stand-in for the library's hidden-string accessor (its strings are kept encoded in the original
// build). It decodes nothing: it gives back the key itself as a string.
namespace CommonControls.ControlsCache
{
    internal static class Helper
    {
        internal static string GetString(int key)
        {
            return key.ToString();
        }
    }
}

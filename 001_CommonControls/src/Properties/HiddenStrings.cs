// Stand-in for the obfuscator's string-decoding class that the resource accessors in
// CommonControls.cs call (the original keeps resource keys encoded). It decodes nothing: it gives
// back the key itself as a string.
namespace qd6jMtRP69e2xtME82
{
    internal static class vtnZ57lJQSTjciVgMC
    {
        internal static string kWeXCEqFY(int key)
        {
            return key.ToString();
        }
    }
}

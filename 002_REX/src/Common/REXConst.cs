namespace REX.Common
{
    /// <summary>
    /// Engine version this layer is built for. It names the version folders and is written with
    /// the data stored in host elements.
    /// </summary>
    public static class REXConst
    {
        public const string ENG_DedicatedVersionName = "2011";
    }
}

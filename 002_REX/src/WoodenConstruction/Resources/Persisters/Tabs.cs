using System;

namespace REX.WoodenConstruction.Resources.Persisters
{
    /// <summary>
    /// Default values of one tab, kept in base units.
    /// </summary>
    [Serializable]
    public class Tab
    {
        public Double Width { get; set; }
        public Double Height { get; set; }
    }

    [Serializable]
    public class RafterTab : Tab
    {
        public Double Spacing { get; set; }
        public Double Cutting { get; set; }
    }

    [Serializable]
    public class HipValleyTab : Tab
    {
        public Double Cutting { get; set; }
    }
}

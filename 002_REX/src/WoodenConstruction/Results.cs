namespace REX.WoodenConstruction
{
    /// <summary>
    /// Results of the extension. The framing is written straight into the host model, so no
    /// results of its own are kept.
    /// </summary>
    class Results : REX.Common.REXResults
    {
        public Results(REX.Common.REXExtension Ext)
            : base(Ext)
        {
        }
    }
}

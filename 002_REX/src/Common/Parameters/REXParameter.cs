namespace REX.Common.Parameters
{
    public static class REXParameter
    {
        /// <summary>
        /// The parameters a module's data uses on an element. Data and Buffer are numbered slots.
        /// </summary>
        public enum ParameterType
        {
            Extension = 0,
            Extensions = 1,
            Id = 2,
            Parameters = 3,
            ReferTo = 4,
            Data = 5,
            Buffer = 6
        }

        /// <summary>
        /// None: nothing stored; Ok: stored on this element; Copied: stored on another element
        /// and carried over with a copy.
        /// </summary>
        public enum ParameterState
        {
            None = 0,
            Ok = 1,
            Copied = 2
        }
    }
}

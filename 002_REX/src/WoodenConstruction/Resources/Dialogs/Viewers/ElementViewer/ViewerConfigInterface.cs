/*
 * Sets up the element viewer. LinearElementType names the linear element kinds, and
 * IViewerConfiguration groups internal visibility, selection and element-type switches.
 * ViewerConfig holds fixed drawing sizes. None of the three refers to another's members, so they
 * are linked only by their names and their namespace.
 */
using System;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer {
    public enum LinearElementType {
        Collar, Ridge, Rafter, Grider, HipValley
    }

    internal interface IViewerConfiguration {
        bool ShowCollars { get; set; }
        bool ShowRidges { get; set; }
        bool ShowRafters { get; set; }
        bool ShowGriders { get; set; }
        bool ShowHipValleys { get; set; }
        bool ShowPossibleAndPAndPairedRafters { get; set; }
        bool IFacesSelectable { get; set; }
        /// <summary>
        /// Holds a System.Type, not an instance, so callers compare element types against it rather
        /// than reading values from it.
        /// </summary>
        Type ElementsToSelectWhenAreaSelected { get; set; }
        LinearElementType ElementType { get; set; }
    }

    public static class ViewerConfig {
        /// <summary>
        /// As const fields, these values are copied into each calling assembly when it is compiled,
        /// so changing one means rebuilding the assemblies that use it.
        /// </summary>
        public const double RidgeLineWidth = 2.8;
        public const double RafterLineWidth = 2.8;
        public const double GriderLineWidth = 2.8;
        public const double HipValleyLineWidth = 2.8;
        public const double CollarLineWidth = 2.8;
        /// <summary>
        /// Faces use a thinner line (1.3) than the five linear element kinds, which all share 2.8.
        /// </summary>
        public const double FaceLineWidth = 1.3;
        public const double NaviPointRadius = 0.7;
        public const double NaviPointStrokeWidth = 3;
        public const double LabelFontSize = 9.0;
        public const double CharacteristicPointDiameter = 2.0;
        public const double Epsilon = 0.6;
    }
}

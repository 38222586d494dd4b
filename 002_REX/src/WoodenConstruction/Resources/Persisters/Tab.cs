/*
 * Two serializable tab kinds. An OpeningTab starts 50 wide and 140 high in display units,
 * converted to base units by RexValue, while CollarTab adds nothing to Tab.
 */
using System;
using REX.WoodenConstruction.Main;
using System.Windows;
using REX.WoodenConstruction.Main.Revit;
using Autodesk.Revit.DB;


namespace REX.WoodenConstruction.Resources.Persisters
{
    [Serializable]
    public class OpeningTab : Tab
    {


        public OpeningTab()
        {
            Width = RexValue.ConvertLengthDisplayToBaseValue(50);
            Height = RexValue.ConvertLengthDisplayToBaseValue(140);
        }
        public Double D1 { get; set; }
        public Double D2 { get; set; }
    }

    [Serializable]
    public class CollarTab : Tab
    {        
    }
}

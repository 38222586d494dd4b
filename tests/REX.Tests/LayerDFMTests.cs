using System;
using System.Collections.Generic;
using Autodesk.REX.Common;
using Autodesk.REX.Controls.Common;
using Autodesk.Revit.DB;
using REX.Common;
using Xunit;

namespace REX.Tests
{
    /// <summary>
    /// An input field as the host's unit-aware controls are: a value in display units.
    /// </summary>
    public class UnitField : IUnitObject
    {
        private readonly string Name;
        private UserValidation Validation;
        public double Value;
        public bool Empty = true;

        public UnitField(string Name, object Tag)
        {
            this.Name = Name;
            this.Tag = Tag;
        }

        public object Tag { get; private set; }
        public string Text { get { return Empty ? "" : Value.ToString(); } }
        public bool Complex { get { return false; } }
        public EControlType DataType { get; set; }
        public string Separator { get; set; }
        public bool EngineeringFormat { get; set; }
        public double RoundingIncrement { get; set; }
        public string UnitSymbol { get; set; }
        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public bool RangeMinCheck { get; set; }
        public bool RangeMaxCheck { get; set; }

        public string GetUniqueName() { return Name; }
        public EControlState GetState() { return Empty ? EControlState.EmptyState : EControlState.GoodState; }
        public void Reset() { Empty = true; Value = 0; }
        public double GetValue() { return Value; }
        public List<double> GetComplexDoubleValue() { return new List<double> { Value }; }
        public void SetValue(double Value) { this.Value = Value; Empty = false; }
        public void SetValue(string Value) { SetValue(double.Parse(Value)); }
        public void SetComplexValue(List<double> Values) { SetValue(Values[0]); }
        public void SetUserValidation(UserValidation ValidFunction) { Validation = ValidFunction; }
        public void SetUserValidationComplex(UserValidationComplex ValidFunction) { }
        public void AddTextChangedHandler(EventHandler Handler) { }
        public void AddLostFocusHandler(EventHandler Handler) { }
        public void AddEnabledChangedHandler(EventHandler Handler) { }

        /// <summary>
        /// What the control does when the user enters a value.
        /// </summary>
        public bool Enter(double Display)
        {
            if (Validation != null && !Validation(Display, this))
                return false;
            SetValue(Display);
            return true;
        }
    }

    /// <summary>
    /// Fields registered with the extension's DFM in a metric project: lengths show in
    /// millimetres, the host works in feet, the base unit is the metre.
    /// </summary>
    [Collection("Host")]
    public class LayerDFMTests
    {
        private readonly HostApplication App = new HostApplication("DFMTest");
        private readonly UnitField Spacing = new UnitField("Spacing", "Dimensions_Length");

        private REXDFM Start()
        {
            Assert.True(App.Create());
            return App.Ext.DFM;
        }

        [Fact]
        public void RegisteredFieldShowsAndReturnsConvertedValues()
        {
            REXDFM DFM = Start();

            Assert.True(DFM.AddUnitObject(Spacing));
            Assert.True(DFM.SetDataBase(Spacing, 0.8));

            Assert.Equal(EControlType.OnlyByte, Spacing.DataType);
            Assert.Equal(800.0, Spacing.Value, 9);
            Spacing.Enter(1200.0);
            Assert.Equal(1.2, DFM.GetDataBase("Spacing"), 9);
            Assert.Equal(1.2 / 0.3048, DFM.GetDataInterface("Spacing"), 9);
        }

        [Fact]
        public void ProjectUnitsDecideTheDisplayUnit()
        {
            FormatOptions Length = App.Document.ProjectUnit.get_FormatOptions(UnitType.UT_Length);
            Length.Units = DisplayUnitType.DUT_CENTIMETERS;
            Length.Rounding = 0.5;
            REXDFM DFM = Start();

            DFM.AddUnitObject(Spacing);
            DFM.SetDataBase(Spacing, 0.8);

            Assert.Equal(80.0, Spacing.Value, 9);
            Assert.Equal(0.5, Spacing.RoundingIncrement);
        }

        [Fact]
        public void InterfaceValuesAndRangesGoToDisplayUnits()
        {
            REXDFM DFM = Start();
            DFM.AddUnitObject(Spacing, REXUnits.EnumUnits.Dimensions_Length, 1);

            DFM.SetDataInterface(Spacing, 1.0);
            DFM.SetBaseMaxValue(Spacing, true, 2.0);

            Assert.Equal(304.8, Spacing.Value, 9);
            Assert.True(Spacing.RangeMaxCheck);
            Assert.Equal(2000.0, Spacing.RangeMax, 9);
        }

        [Fact]
        public void ValidationReceivesBaseUnits()
        {
            REXDFM DFM = Start();
            DFM.AddUnitObject(Spacing);
            DFM.SetUserValidFunction(Spacing, (Value, Field) => Value <= 1.0);

            Assert.True(Spacing.Enter(1000.0));
            Assert.False(Spacing.Enter(1000.5));
            Assert.Equal(1000.0, Spacing.Value, 9);
        }

        [Fact]
        public void SecondFieldOfTheSameNameIsRefused()
        {
            REXDFM DFM = Start();
            UnitField Other = new UnitField("Spacing", "Dimensions_Angle");

            Assert.True(DFM.AddUnitObject(Spacing));
            Assert.False(DFM.AddUnitObject(Other));
            Assert.Equal(1, DFM.Count);
            Assert.False(DFM.SetDataBase("Missing", 1.0));
            Assert.Equal(0.0, DFM.GetDataBase("Missing"));
        }

        [Fact]
        public void TextFieldGivesNoNumber()
        {
            REXDFM DFM = Start();
            UnitField Note = new UnitField("Note", "UC_Text");
            DFM.AddUnitObject(Note);

            Assert.Equal(EControlType.OnlyString, Note.DataType);
            Assert.False(DFM.SetDataBase(Note, 1.0));
            Assert.Equal(0.0, DFM.GetDataInterface(Note));
        }
    }
}

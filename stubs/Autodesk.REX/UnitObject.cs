// Stand-in for the extension framework's unit-aware input controls contract (Autodesk.REX.Controls.Common).
using System;
using System.Collections.Generic;

namespace Autodesk.REX.Controls.Common
{
    public enum EControlState
    {
        GoodState,
        EmptyState
    }

    /// <summary>
    /// What a field accepts: text only, a number, degrees-minutes-seconds or hours-minutes.
    /// </summary>
    public enum EControlType
    {
        OnlyString,
        OnlyByte,
        WithDMS_Digital,
        WithHM
    }

    public delegate bool UserValidation(double Value, IUnitObject UnitObject);
    public delegate bool UserValidationComplex(List<double> Values, IUnitObject UnitObject);

    /// <summary>
    /// An input field holding a value (or a list of values when Complex) in display units.
    /// </summary>
    public interface IUnitObject
    {
        object Tag { get; }
        string Text { get; }
        bool Complex { get; }
        EControlType DataType { get; set; }
        string Separator { set; }
        bool EngineeringFormat { set; }
        double RoundingIncrement { set; }
        string UnitSymbol { set; }
        double RangeMin { get; set; }
        double RangeMax { get; set; }
        bool RangeMinCheck { get; set; }
        bool RangeMaxCheck { get; set; }

        string GetUniqueName();
        EControlState GetState();
        void Reset();
        double GetValue();
        List<double> GetComplexDoubleValue();
        void SetValue(double Value);
        void SetValue(string Value);
        void SetComplexValue(List<double> Values);
        void SetUserValidation(UserValidation ValidFunction);
        void SetUserValidationComplex(UserValidationComplex ValidFunction);
        void AddTextChangedHandler(EventHandler Handler);
        void AddLostFocusHandler(EventHandler Handler);
        void AddEnabledChangedHandler(EventHandler Handler);
    }

    public interface IUnitObject2 : IUnitObject
    {
        /// <summary>
        /// Whether the field would accept Value, without writing it.
        /// </summary>
        bool ValidateValue(double Value);
    }
}

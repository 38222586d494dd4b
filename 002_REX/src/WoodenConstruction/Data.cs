/*
 * Holds the state of a wooden roof construction extension in a Revit document: levels, the roof,
 * its geometry and the family symbols for rafters, hip and valley beams, collars, girder and ridge
 * beams. InitializeData must run before the symbols are used: it reads levels and families from
 * the application, hands the levels to RafterPair, creates the StorageManager that GetFamilySymbol
 * relies on, and then resolves each symbol. Persistence takes two paths: the formatter overloads
 * store DataSerializableRef, and the binary overloads store RoofGeometry only in object mode.
 * CleanUp releases what initialization acquired and clears the static references shared with other
 * classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using REX.WoodenConstruction.Enums;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REX.WoodenConstruction.Main.ConcreteElements;
using System.Runtime.Serialization;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;

namespace REX.WoodenConstruction
{
  class Data : REX.Common.REXData
  {
    private RoofGeometryWrapper _roofGeometry;
    private Autodesk.Revit.ApplicationServices.Application App;
    /// <summary>
    /// Writing and reading RoofGeometry both use this one formatter, whose binder is built from
    /// this assembly and the one holding System.Windows.Point.
    /// </summary>
    private BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new REX.Common.REXSerializationBinder(typeof(Data).Assembly, typeof(System.Windows.Point)) };
    private List<Family> families;
    public Data(REX.Common.REXExtension Ext) : base(Ext)
    {
      VersionCurrent = 1;
      // Starting non-null means OnSave writes this object even when nothing was loaded.
      DataSerializableRef = new DataSerializable();
    }

    public Extension ThisMainExtension
    { 
      get 
      {
        return (Extension)ThisExtension;
      }
    }

    internal RoofGeometryWrapper RoofGeometry
    {
      get
      {
        return _roofGeometry;
      }
      set
      {
        _roofGeometry = value;
      }
    }

    internal ElementTracker Tracker { get; set; }

    private StorageManager Storage { get; set; }

    internal List<Level> Levels { get; private set; }

    internal RoofBase Roof { get; set; }

    internal FamilySymbol RafterBeamSymbol { get; private set; }

    internal FamilySymbol HipValleySymbol { get; private set; }

    internal FamilySymbol SimpleCollar { get; private set; }

    internal FamilySymbol DoubleCollar { get; private set; }

    internal FamilySymbol GriderBeam { get; private set; }

    internal FamilySymbol RidgeBeam { get; private set; }

    public StartModeEnum StartMode { get; set; }

    public double RoofSolidThicknesInterface { get; set; }

    public double RafterCuting { get; set; }

    public double RafterWidth { get; set; }

    public double RafterHeigth { get; set; }

    public double FixedSpacing { get; set; }

    internal DataSerializable DataSerializableRef = null;

    protected override bool OnSave(ref Stream DataStream, ref IFormatter DataFormater)
    {
      if (DataSerializableRef != null)
      {
        DataFormater.Serialize(DataStream, DataSerializableRef);
      }

      return true;
    }

    /// <summary>
    /// In any mode other than ModeObject nothing is written, and OnLoad reads nothing back in those
    /// modes either.
    /// </summary>
    protected override bool OnSave(ref BinaryWriter Data)
    {
      if (Mode == REX.Common.REXExtensionData.DataMode.ModeObject)
      {
        binaryFormatter.Serialize(Data.BaseStream, RoofGeometry);
      }

      return true;
    }

    protected override bool OnLoad(ref BinaryReader Data)
    {

      switch (Mode)
      {
        default:
          break;

        case REX.Common.REXExtensionData.DataMode.ModeObject:
          {
            // The as-cast leaves RoofGeometry null if the stream holds another type.
            RoofGeometry = binaryFormatter.Deserialize(Data.BaseStream) as RoofGeometryWrapper;
          }
          break;
      }

      return true;
    }

    protected override bool OnLoad(ref Stream DataStream, ref IFormatter DataFormater)
    {
      // The direct cast throws if the stream holds an object of another type.
      DataSerializableRef = (DataSerializable)DataFormater.Deserialize(DataStream);
      return true;
    }

    protected override void OnSetDefaults(Autodesk.REX.Common.REXUnitsSystemType UnitsSystem)
    {
    }
    #region workWithDataBase
    /// <summary>
    /// Matches a family whose name equals the enum's name exactly; if none exists, loads it from
    /// the file Storage supplies and then deletes that file. The first symbol of the family is
    /// returned, or null when the family was neither found nor loaded.
    /// </summary>
    FamilySymbol GetFamilySymbol(FamilyEnum familyEnum, List<Family> families)
    {
      string familyName = familyEnum.ToString();
      Predicate<Family> predicate = (familyItem => familyItem.Name.Equals(familyName));
      Family family = families.Find(predicate);

      if (family == null)
      {
        var familyFileName = Storage.FamilyFile(familyEnum);

        new UIApplication(App).ActiveUIDocument.Document.LoadFamily(familyFileName, out family);

        System.IO.File.Delete(familyFileName);
      }

      if (family != null)
      {
        FamilySymbolSetIterator symbolsToBeLoaded = family.Symbols.ForwardIterator();
        symbolsToBeLoaded.MoveNext();
        return symbolsToBeLoaded.Current as FamilySymbol;
      }
      return null;
    }
    #endregion

    internal void InitializeData(Autodesk.Revit.ApplicationServices.Application app)
    {
      Levels = app.GetLevels();
      // RafterPair reads levels through this static field, so it is shared until CleanUp sets it
      // back to null.
      Main.ConcreteElements.RafterPair.Levels = Levels;
      App = app;
      Storage = new StorageManager(App);

      families = app.GetFamilies();

      // Each call may load a missing family into the active document, but the families list is not
      // refreshed afterwards.
      HipValleySymbol = GetFamilySymbol(FamilyEnum.HipValleyBeam, families);
      RafterBeamSymbol = GetFamilySymbol(FamilyEnum.RafterBeam, families);

      SimpleCollar = GetFamilySymbol(FamilyEnum.SimpleCollar, families);
      DoubleCollar = GetFamilySymbol(FamilyEnum.DoubleCollar, families);
      GriderBeam = GetFamilySymbol(FamilyEnum.GirderBeam, families);
      RidgeBeam = GetFamilySymbol(FamilyEnum.RidgeBeam, families);


    }

    /// <summary>
    /// Disposes the symbol when present; a null symbol is skipped.
    /// </summary>
    private void CleanUp(FamilySymbol symbol)
    {
      if (symbol != null)
      {
        symbol.Dispose();
        symbol = null;
      }
    }

    /// <summary>
    /// Expects InitializeData to have run and RoofGeometry to be set: Levels, families,
    /// RoofGeometry and App are used without null checks, while Roof is checked.
    /// </summary>
    internal void CleanUp()
    {
      Main.ConcreteElements.RafterPair.Levels = null;

      foreach (var level in Levels)
      {
        level.Dispose();
      }
      Levels = null;

      foreach(var family in families)
      {
        family.Dispose();
      }

      families = null;

      // Clears the static geometry reference held by BeamSystemFace before the geometry itself is
      // cleaned up.
      BeamSystemFace.RoofGeometry = null;

      CleanUp(HipValleySymbol);
      CleanUp(RafterBeamSymbol);
      CleanUp(SimpleCollar);
      CleanUp(DoubleCollar);
      CleanUp(GriderBeam);
      CleanUp(RidgeBeam);

      if (Roof != null)
      {
        Roof.Dispose();
        Roof = null;
      }

      RoofGeometry.CleanUp();
      RoofGeometry = null;

      Storage = null;
      Levels = null;

      App.Dispose();
      App = null;
    }
  }
}

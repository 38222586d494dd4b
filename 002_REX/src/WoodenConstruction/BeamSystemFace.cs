/*
 * Models one planar roof face that is filled with rafters and girders. The face's edge loop is
 * projected onto two axes: a horizontal one along the girder direction and a vertical one along
 * the beam direction. Rafters are laid out along the horizontal axis into an ordered linked list
 * that keeps each rafter's gaps to its neighbours up to date. Girders are built where a given
 * elevation cuts the loop, and rafter end cuts are derived from the edges, hips, valleys and
 * ridges the rafter meets. InitProperties, or deserialization, must run before any layout call,
 * and the static RoofGeometry must be assigned before the calls that read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Main;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Serialization;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace REX.WoodenConstruction
{
    /// <summary>
    /// Binary-serializable through ISerializable; the constructor taking SerializationInfo reads
    /// back the same keys that GetObjectData writes, so both must change together.
    /// </summary>
    [Serializable]
    public class BeamSystemFace: Main.Abstract.Element, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Position of the selected level in the extension's level list, written on save; -1 means
        /// no level, and IndexOf also gives -1 when the level is not in that list.
        /// </summary>
        private int _levelIndex;
              
        /// <summary>
        /// Boundary of the face; its points carry the Horizontal and Vertical coordinates that
        /// every layout method reads.
        /// </summary>
        private MainEdgeLoop mainEdgeLoop;
        private List<Grider> _griders = new List<Grider>();
        /// <summary>
        /// Rafters ordered by location. It is created by InitProperties or AfterDeserialization;
        /// the PlanarFace constructor leaves it null.
        /// </summary>
        private LinkedRafters raftersLinkedList;
        /// <summary>
        /// Scratch list: CreateRafterProposition appends to it, CalculateRafterPosition sorts it
        /// into the linked list, and GetObjectData refills it from the linked list before writing.
        /// </summary>
        private List<RafterPosition> beamLocationList = new();
        /// <summary>
        /// Ridge spans on this face in horizontal coordinates; CalculateRafterPosition sorts them
        /// by their lower end.
        /// </summary>
        private List<RidgeHorizontalHelper> _ridges = new List<RidgeHorizontalHelper>();
        /// <summary>
        /// Slope in radians: pi/2 minus the angle between the normal and its XY projection. A
        /// normal tilted 30 degrees from vertical makes a 60 degree angle with its projection,
        /// giving 30 degrees.
        /// </summary>
        private double slopeAng;

        /// <summary>
        /// Upper limit for girder placement, as a height above the selected level or above the
        /// lowest point; set by UpdateGirderLimitations.
        /// </summary>
        private RexValue griderMaxPos = new(REX.Common.REXUnits.EnumUnits.Dimensions_Length, (Autodesk.REX.Common.REXInterfaceType)1);

        /// <summary>
        /// Lower limit for girder placement, measured the same way as griderMaxPos.
        /// </summary>
        private RexValue griderMinPos = new(REX.Common.REXUnits.EnumUnits.Dimensions_Length, (Autodesk.REX.Common.REXInterfaceType)1);

        private RexValue slope = new(REX.Common.REXUnits.EnumUnits.Dimensions_Angle, (Autodesk.REX.Common.REXInterfaceType)1);

        /// <summary>
        /// Rafter spacing used by CalculateBeamPositions.
        /// </summary>
        private RexValue fixedSpaceing = new(REX.Common.REXUnits.EnumUnits.Dimensions_Length, (Autodesk.REX.Common.REXInterfaceType)1);

        private RexValue cutting = new(REX.Common.REXUnits.EnumUnits.Dimensions_Length, (Autodesk.REX.Common.REXInterfaceType)1);

        /// <summary>
        /// Holds the last girder position passed through CalculatBeaseGirderPosition, so its
        /// display value can be converted to internal units.
        /// </summary>
        private RexValue position = new(REX.Common.REXUnits.EnumUnits.Dimensions_Length, (Autodesk.REX.Common.REXInterfaceType)1);

        /// <summary>
        /// Snap targets for dragged rafters; rebuilt by UpdateCharacteristicPoints and searched by
        /// GetPointInRange.
        /// </summary>
        List<Point3> characteristicPoints = new();


        /// <summary>
        /// Writes every persisted field under a fixed key. Vectors are wrapped in
        /// Serialization.XYZ, and the level is saved as an index rather than an object.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The linked list is not written directly, so its current contents are copied into the
            // serializable list first.
            beamLocationList.Clear();
            beamLocationList.AddRange(Rafters.ToList());
            info.AddValue(nameof(Id), Id);
            // Key is the concatenation "WidthBase"; the constructor rebuilds the same string.
            info.AddValue(nameof(Width) + nameof(Width.Base), Width.Base);
            info.AddValue(nameof(Height) + nameof(Height.Base), Height.Base);
            info.AddValue(nameof(mainEdgeLoop), mainEdgeLoop);
            info.AddValue(nameof(Normal), new Serialization.XYZ(Normal));
            info.AddValue(nameof(GridersDirection), new Serialization.XYZ(GridersDirection));
            info.AddValue(nameof(BeamsDirection), new Serialization.XYZ(BeamsDirection));
            info.AddValue(nameof(NaviPoint), new Serialization.XYZ(NaviPoint));
            info.AddValue("raftersPosition", beamLocationList, this.beamLocationList.GetType());
            info.AddValue(nameof(griderMaxPos), griderMaxPos.Base);
            info.AddValue(nameof(griderMinPos), griderMinPos.Base);
            info.AddValue(nameof(slope), slope.Base);
            info.AddValue(nameof(fixedSpaceing), fixedSpaceing.Base);
            info.AddValue(nameof(cutting), cutting.Base);
            info.AddValue(nameof(position), position.Base);
            info.AddValue(nameof(slopeAng), slopeAng);
            info.AddValue(nameof(SurfaceFactorD), SurfaceFactorD);
            info.AddValue(nameof(HorMax), HorMax);
            info.AddValue(nameof(HorMin), HorMin);
            info.AddValue(nameof(VertMax), VertMax);
            info.AddValue(nameof(VertMin), VertMin);
            info.AddValue("griders", _griders,this._griders.GetType());
            info.AddValue(nameof(_ridges), _ridges,this._ridges.GetType());
            // Resolved on each save, so a later change to the selected level is picked up.
            _levelIndex = _selectedLevel != null ? RexValue.Ext.Data.Levels.IndexOf(_selectedLevel) : -1;
            info.AddValue(nameof(_levelIndex), _levelIndex);
            info.AddValue(nameof(RaftersType), RaftersType);
        }

        /// <summary>
        /// Deserialization constructor; base(-1) is a placeholder id that the next line replaces.
        /// The rafter linked list is not built here but in AfterDeserialization, once the whole
        /// object graph exists.
        /// </summary>
        protected BeamSystemFace(SerializationInfo info, StreamingContext context):base(-1)
        {
            this.Id = info.GetInt32(nameof(Id));
            this.Width.Base = info.GetDouble(nameof(Width) + nameof(Width.Base));
            this.Height.Base = info.GetDouble(nameof(Height) + nameof(Height.Base));
            
            // The four direction and anchor vectors are read back as Serialization.XYZ and
            // converted to Revit XYZ by explicit cast.
            this.mainEdgeLoop = info.GetValue(nameof(mainEdgeLoop), typeof(MainEdgeLoop)) as MainEdgeLoop;
            var type = typeof(Serialization.XYZ);
            this.Normal = (XYZ)(info.GetValue(nameof(Normal), type) as Serialization.XYZ);
            this.GridersDirection = (XYZ)(info.GetValue(nameof(GridersDirection), type) as Serialization.XYZ);
            this.BeamsDirection = (XYZ)(info.GetValue(nameof(BeamsDirection), type) as Serialization.XYZ);
            this.NaviPoint = (XYZ)(info.GetValue(nameof(NaviPoint), type) as Serialization.XYZ);
            this.beamLocationList = info.GetValue("raftersPosition", typeof(List<RafterPosition>)) as List<RafterPosition>;
            this.griderMaxPos.Base = info.GetDouble(nameof(griderMaxPos));
            this.griderMinPos.Base = info.GetDouble(nameof(griderMinPos));
            this.slope.Base = info.GetDouble(nameof(slope));
            this.fixedSpaceing.Base = info.GetDouble(nameof(fixedSpaceing));
            this.cutting.Base = info.GetDouble(nameof(cutting));
            this.position.Base = info.GetDouble(nameof(position));
            this.slopeAng = info.GetDouble(nameof(slopeAng));
            this.SurfaceFactorD = info.GetDouble(nameof(SurfaceFactorD));
            var typeXYZHelper = typeof(XYZHelper);
            // The four extreme loop points come back as XYZHelper objects; AfterDeserialization
            // needs HorMin and HorMax to rebuild the rafter list.
            this.HorMax = info.GetValue(nameof(HorMax), typeXYZHelper) as XYZHelper;
            this.HorMin = info.GetValue(nameof(HorMin), typeXYZHelper) as XYZHelper;
            this.VertMax = info.GetValue(nameof(VertMax), typeXYZHelper) as XYZHelper;
            this.VertMin = info.GetValue(nameof(VertMin), typeXYZHelper) as XYZHelper;
            this._griders = info.GetValue("griders", typeof(List < Grider >)) as List < Grider >;
            this._ridges = info.GetValue(nameof(_ridges), typeof(List<RidgeHorizontalHelper>)) as List<RidgeHorizontalHelper>;
            this._levelIndex = info.GetInt32(nameof(_levelIndex));
            // An index outside the current level list, for example after levels were removed,
            // leaves the face without a level instead of throwing.
            if (this._levelIndex>-1 && this._levelIndex<RexValue.Ext.Data.Levels.Count)
            {
                this._selectedLevel = RexValue.Ext.Data.Levels[_levelIndex];
            }
            else
            {
                this._selectedLevel = null;
            }
            this.RaftersType = (RafterTypeEnum)info.GetValue(nameof(RaftersType), typeof(RafterTypeEnum));
        }

        /// <summary>
        /// Runs after deserialization completes. It reattaches girders, rafters and openings to
        /// this face and rebuilds the rafter linked list from the saved positions.
        /// </summary>
        [OnDeserialized]
        internal void AfterDeserialization(StreamingContext context)
        {
            foreach (var g in _griders)
            {
                g.SetParent(this);
            }
            foreach (var r in beamLocationList)
            {
                r.SetParent(this);
            }

            // With a missing extreme point the linked list is not rebuilt, and Rafters stays null.
            if (this.HorMin != null && this.HorMax != null)
            {
                raftersLinkedList = new LinkedRafters(this.HorMin.Horizontal, this.HorMax.Horizontal);
                // AddRange renumbers ElementNumber from 1 in saved order and refreshes each
                // rafter's gaps as it is appended.
                this.Rafters.AddRange(beamLocationList);
            }
            
            if (mainEdgeLoop!=null && mainEdgeLoop.Openings!=null)
            {
                foreach (var mel in mainEdgeLoop.Openings)
                {
                    mel.ParentFace = this;
                    // Each opening is refreshed only after its ParentFace is set, so the refresh
                    // works against this face.
                    mel.Reftesh();
                }
            }
        }

        

        /// <summary>
        /// Normal and mainEdgeLoop must be set before InitProperties, which derives slope,
        /// directions and bounds from them.
        /// </summary>
        public BeamSystemFace(MainEdgeLoop mainLoop, int id) :base(id)
        {
            this.Normal = mainLoop.Normal;
            this.mainEdgeLoop = mainLoop;
            this.InitProperties();
        }

        /// <summary>
        /// Builds the edge loop from a Revit planar face but does not call InitProperties, so
        /// directions, extreme points and the rafter list stay unset.
        /// </summary>
        public BeamSystemFace(PlanarFace face,Autodesk.Revit.ApplicationServices.Application app,int id) : base(id) 
        {
            this.Normal = face.Normal;
            this.mainEdgeLoop =new MainEdgeLoop(app,face);
        }

        /// <summary>
        /// Calls Init(this) on every opening of the loop; CalculateBeamPositions calls it after
        /// rafters are laid out.
        /// </summary>
        void InitOpenings()
        {
            foreach (var o in mainEdgeLoop.Openings)
            {
                o.Init(this);
            }
        }

        /// <summary>
        /// Does the same as InitOpenings: each opening is initialised again against this face.
        /// </summary>
        void UpdateOpenings()
        {
            foreach (var o in mainEdgeLoop.Openings)
            {
                o.Init(this);
            }
        }

        /// <summary>
        /// Derives the face geometry in a fixed order: slope, beam and girder directions,
        /// projection of the loop points, extreme points, girder limits, then the navigation point.
        /// </summary>
        void InitProperties()
        {
            var projectXY = new XYZ(Normal.X, Normal.Y, 0);
            slopeAng = (Math.PI / 2) - projectXY.AngleTo(Normal);

            this.slope.Base = Math.Abs(slopeAng);
            IsInfGradZ = false;
            

            // Direction also sets SurfaceFactorD and IsInfGradZ.
            this.BeamsDirection = Direction();
            // Rotates the XY part of the beam direction by -90 degrees, so girders run
            // horizontally across the slope. Beams (1, 0, z) give girders (0, -1, 0).
            this.GridersDirection = new(BeamsDirection.Y, -BeamsDirection.X, 0);

            this.BeamsDirection.Normalize();
            this.GridersDirection.Normalize();

            // Projects each loop point onto the two directions; the Max and Min calls below read
            // the resulting Horizontal and Vertical values.
            mainEdgeLoop.Points.ForEach(xyz => {
                xyz.CastPointOnVector(this.BeamsDirection, this.GridersDirection);
            });

            var maxHor = mainEdgeLoop.Points.Max(helper => helper.Horizontal);
            var minHor = mainEdgeLoop.Points.Min(helper => helper.Horizontal);

            var maxVert = mainEdgeLoop.Points.Max(helper => helper.Vertical);
            var minVert = mainEdgeLoop.Points.Min(helper => helper.Vertical);

            // The rafter list is bounded by the face's horizontal extent.
            raftersLinkedList = new LinkedRafters(minHor, maxHor);

            // Exact equality is enough here because the searched values came from these same
            // points; Find returns the first match.
            this.HorMax = mainEdgeLoop.Points.Find(xyz => xyz.Horizontal == maxHor);
            this.HorMin = mainEdgeLoop.Points.Find(xyz => xyz.Horizontal == minHor);

            this.VertMax = mainEdgeLoop.Points.Find(xyz => xyz.Vertical == maxVert);
            this.VertMin = mainEdgeLoop.Points.Find(xyz => xyz.Vertical == minVert);

            // The vertical coordinate can point downhill, so the pair is swapped to keep VertMax
            // as the point with the higher Z. Girder limits and positions depend on this.
            if (VertMax.Point.Z<VertMin.Point.Z)
            {
                var temp = VertMin;
                VertMin = VertMax;
                VertMax = temp;
            }

            // Uses VertMax and VertMin, so it must come after the swap.
            UpdateGirderLimitations();

            // The navigation anchor is the loop point with the smallest horizontal coordinate.
            this.NaviPoint = (XYZ)HorMin;
        }
        /// <summary>
        /// Smallest rafter height divided by cos(slope), converted to display units. Height 0.2 at
        /// 30 degrees gives 0.2 / 0.866 = 0.231. LINQ Min throws when there are no rafters.
        /// </summary>
        internal double MaximumCutting
        {
            get
            {
                return RexValue.ConvertLengthInterfaceToDisplayValue(Rafters.Min(rafter => rafter.Height.Interface)/Math.Cos(slopeAng));
            }
        }

        /// <summary>
        /// Applies the same display cutting value to every rafter in the list.
        /// </summary>
        internal void UpdateCuttingChange(double displayValue)
        {
            foreach (var r in Rafters)
            {
                r.CuttingDisplay = displayValue;
            }
        }

        /// <summary>
        /// Rebuilds the snap points from scratch: points each edge reports relative to this face,
        /// plus the upper-left and lower-right corners of selectable openings. Without a loop the
        /// old list is kept.
        /// </summary>
        internal void UpdateCharacteristicPoints()
        {
            if (mainEdgeLoop!=null)
            {
                characteristicPoints.Clear();
                foreach (var edge in mainEdgeLoop)
                {
                    characteristicPoints.AddRange(edge.GetCharactereristicPointsFromOpositiveFace(this));
                }

                foreach (var item in mainEdgeLoop.Openings)
                {
                    if (item.Selectable)
                    {
                        characteristicPoints.Add(new Point3(item.UpperLeft));
                        characteristicPoints.Add(new Point3(item.LowerRight));
                    }
                }
            }
            
        }

        

        internal RexValue Cutting { 
            get
            {
                return cutting;
            }
        }
        

        /// <summary>
        /// With a level, the limits are the heights of the top and bottom points above it;
        /// otherwise they run from 0 to the full rise. Top Z 8, bottom Z 3 and level elevation 2
        /// give 6 and 1; with no level they give 5 and 0.
        /// </summary>
        private void UpdateGirderLimitations()
        {
            if (_selectedLevel!=null)
            {
                griderMaxPos.Interface = VertMax.Point.Z-_selectedLevel.Elevation;
                griderMinPos.Interface = VertMin.Point.Z-_selectedLevel.Elevation;
            }
            else
            {
                var objectRange = VertMax.Point.Z - VertMin.Point.Z;
                griderMaxPos.Interface = objectRange;
                griderMinPos.Interface = 0;
            }
        }

        /// <summary>
        /// Same calculation for any level, returned in display units without touching the stored
        /// limits.
        /// </summary>
        internal void UpdateGirderLimitations(out double MinPosDisplay, out double MaxPosDisplay, Level selectedLevel)
        {

            if (selectedLevel != null)
            {
                MaxPosDisplay = RexValue.ConvertLengthInterfaceToDisplayValue(VertMax.Point.Z - selectedLevel.Elevation);
                MinPosDisplay = RexValue.ConvertLengthInterfaceToDisplayValue(VertMin.Point.Z - selectedLevel.Elevation);
            }
            else
            {
                var objectRange = VertMax.Point.Z - VertMin.Point.Z;
                MaxPosDisplay = RexValue.ConvertLengthInterfaceToDisplayValue(objectRange);
                MinPosDisplay = 0;
            }
        }

        /// <summary>
        /// Shared by all faces. CreateGrider, MoveGrider, RemoveRafter, SetRafterAngle and
        /// CalculateRafterPosition read it, so it must be set before those calls; Dispose clears
        /// it.
        /// </summary>
        internal static RoofGeometryWrapper RoofGeometry { get; set; }

        /// <summary>
        /// True when Direction met a face with zero normal Z and capped the beam direction's Z.
        /// </summary>
        internal bool IsInfGradZ { get; private set; } = false;

        /// <summary>
        /// The setter stores the value and also pushes it to every existing rafter.
        /// </summary>
        public double CutinngDisplay
        {
            get
            {
                return cutting.Display;
            }
            set
            {
                cutting.Display = value;
                UpdateCuttingChange(value);
            }
        }

        /// <summary>
        /// Set by InitProperties to the point with the smallest horizontal coordinate.
        /// </summary>
        public XYZ NaviPoint { get; private set; }


        private XYZHelper HorMax { get; set; }

        private XYZHelper HorMin { get; set; }

        private XYZHelper VertMax { get; set; }

        private XYZHelper VertMin { get; set; }

        /// <summary>
        /// The four bounds below read the extreme points, so they need InitProperties or
        /// deserialization to have run.
        /// </summary>
        internal double MinHorizontal
        {
            get
            {
                return this.HorMin.Horizontal;
            }
        }
        internal double MaxHorizontal
        {
            get
            {
                return this.HorMax.Horizontal;
            }
        }
        internal double MinVertical
        {
            get
            {
                return this.VertMin.Vertical;
            }
        }
        internal double MaxVertical
        {
            get
            {
                return this.VertMax.Vertical;
            }
        }



        /// <summary>
        /// Re-sorts the rafters by Location after an insert or removal. Re-adding through AddRange
        /// renumbers them from 1 and recomputes every neighbour gap.
        /// </summary>
        internal void UpdateRafters()
        {
            var temp = Rafters.ToList();
            temp.Sort((x, y) => x.Location.CompareTo(y.Location));

            this.Rafters.Clear();

            Rafters.AddRange(temp);
        }

        private Level _selectedLevel = null;

        /// <summary>
        /// Changing the level recomputes the girder limits immediately.
        /// </summary>
        internal Level SelectedLevel
        {
            get => _selectedLevel; 
            
            set
            {
                _selectedLevel = value;
                UpdateGirderLimitations();
            }
        }

        /// <summary>
        /// Projects the point on the girder direction and keeps characteristic points within 0.6
        /// internal units of that coordinate. It returns null if none qualifies, the single
        /// candidate if there is one, otherwise the candidate nearest in XY. The list is not
        /// refreshed here; the CharacteristicPoints getter rebuilds it.
        /// </summary>
        internal Point3 GetPointInRange(XYZ xyz)
        {
            var xyzHorizontal = xyz.CastPointOnVector(GridersDirection);
            var points = characteristicPoints.FindAll(x => Math.Abs(x.Horizontal - xyzHorizontal) < 0.6);
            switch (points.Count)
            {
                case 0:
                    return null;
                case 1:
                    return points[0];
                default:
                    // With candidates at squared XY distances 0.5 and 0.2, the loop keeps the
                    // second.
                    double dist = double.MaxValue;
                    Point3 result = null;
                    foreach (var p in points)
                    {
                        var temp = p.SquaredDistanceXY(xyz.X, xyz.Y);
                        if (temp < dist)
                        {
                            dist = temp;
                            result = p;
                        }
                    }
                    return result;
            }
        }

        internal double GriderMaxPos
        { 
            get
            {
               return griderMaxPos.Display;
            }
        }

        internal double GriderMinPos
        {
            get
            {
                return griderMinPos.Display;
            }
        }


        internal List<Grider> Griders => _griders;

        /// <summary>
        /// Returns the loop point at index as a plain XYZ, or null when there is no loop or index
        /// is not below the point count.
        /// </summary>
        internal XYZ this[int index]
        {
            get
            {
                if (mainEdgeLoop != null && mainEdgeLoop.Points.Count > index)
                {
                    return (XYZ)mainEdgeLoop.Points[index];
                }

                return null;
            }
        }

        /// <summary>
        /// D term of the face plane equation, set by Direction from the first loop point.
        /// </summary>
        double SurfaceFactorD { get; set; }

        internal RexValue Spacing => fixedSpaceing;

        public double FixedSpacing
        {
            get
            {
                return fixedSpaceing.Display;
            }
            set
            {
                fixedSpaceing.Display = value;
            }
        }

        /// <summary>
        /// Absolute Z of the highest loop point, the reference for girder positions when no level
        /// is selected.
        /// </summary>
        internal double MaxVerticalBase => VertMax.Point.Z;

        internal RafterTypeEnum RaftersType { get; set; }
        internal bool RaftersProppedByRidge { get; set; }

        internal MainEdgeLoop EdgeLoop
        {
            get
            {
                return mainEdgeLoop;
            }
        }

        internal XYZ Normal { get; private set; }

        internal RexValue SlopeAngel { get => slope; }

        internal XYZ BeamsDirection { get; set; }

        internal XYZ GridersDirection { get; set; }

        /// <summary>
        /// Beam direction flattened onto the XY plane.
        /// </summary>
        internal XYZ BeamsDirectionCast => new(BeamsDirection.X, BeamsDirection.Y, 0);

        /// <summary>
        /// Null until InitProperties or AfterDeserialization has built the list.
        /// </summary>
        internal LinkedRafters Rafters => raftersLinkedList;

        /// <summary>
        /// Every read rebuilds the snap points before returning them.
        /// </summary>
        public List<Point3> CharacteristicPoints { get 
            {
                this.UpdateCharacteristicPoints(); 
                return this.characteristicPoints;
            } 
        }

        /// <summary>
        /// Method providing direction of the roof.
        /// </summary>
        private XYZ Direction()
        {
            //Find point from list of points
            XYZ point = mainEdgeLoop[0].Start;

            //Create point of surface normal
            XYZ norm = Normal;
            //Find surface mathematical face D
            this.SurfaceFactorD = -((point.X * norm.X) + (point.Y * norm.Y) + (point.Z * norm.Z));
            // z is |(nx^2 + ny^2 + D) / nz|. With normal (0.5, 0, 0.866) and first point (0, 0,
            // 3), D = -2.598 and z = |(0.25 - 2.598) / 0.866| = 2.711, giving (0.5, 0, 2.711).
            double z = Math.Abs((norm.X * norm.X + norm.Y * norm.Y + SurfaceFactorD) / norm.Z);

            // A vertical face has nz = 0; the quotient becomes infinite, so Z is capped and the
            // face is flagged.
            if (double.IsInfinity(z))
            {
                IsInfGradZ = true;
                z = double.MaxValue;
            }

            return new XYZ(norm.X, norm.Y, z);
        }

        /// <summary>
        /// Maps an angle relative to pi/2: above it returns alfa - pi/2, so 2 gives 0.429;
        /// otherwise 2pi - (pi/2 - alfa), so 1 gives 5.712.
        /// </summary>
        private double SetAlfa1(double alfa)
        {
            double halfPi = Math.PI / 2;
            if (alfa > halfPi)
            {
                return alfa - halfPi;
            }
            else
            {
                return (2 * Math.PI) - (halfPi - alfa);
            }
        }

        /// <summary>
        /// Mirror of SetAlfa1: values above pi/2 give 2pi - (value - pi/2), so 2 gives 5.854;
        /// others give pi/2 - value, so 1 gives 0.571.
        /// </summary>
        private double SetAlfa2(double value)
        {
            double angle = Math.PI / 2;
            if (value > angle)
            {
                return 2 * Math.PI - (value - angle);
            }
            else
            {
                return angle - value;
            }
        }

        /// <summary>
        /// Absolute distance from pi/2: both 2 and 1.1416 give about 0.429.
        /// </summary>
        private double ParseAng(double value)
        {
            double angle = Math.PI / 2;

            if (value > angle)
            {
                return value - angle;
            }
            else
            {
                return angle - value;
            }
        }

        /// <summary>
        /// Clamps anything below 0.001, negatives included, up to 0.001; -5 becomes 0.001.
        /// </summary>
        private double NeverEqualZero(double value)
        {
            return (value < 0.001) ? 0.001 : value;
        }

        /// <summary>
        /// Linear scan that matches a key when each coordinate is within 0.0001; the first match
        /// wins, and null means none.
        /// </summary>
        private Opening FindOpeningByValue(XYZ template, Dictionary<XYZ, Opening> dict)
        {
            const double EPS = 0.0001;
            foreach (var pair in dict)
            {
                if (Math.Abs(pair.Key.X - template.X) < EPS &&
                   Math.Abs(pair.Key.Y - template.Y) < EPS &&
                   Math.Abs(pair.Key.Z - template.Z) < EPS)
                {
                    return pair.Value;
                }
            }
            return null;
        }


        /// <summary>
        /// The ridge is projected on GridersDirection, which InitProperties must have set.
        /// </summary>
        internal void AddRidge(Ridge item)
        {
            this._ridges.Add(new RidgeHorizontalHelper(item, this.GridersDirection));
        }

        /// <summary>
        /// Moves the face centre one normal length off the face; the edge counts as a hip when that
        /// makes it farther from the edge.
        /// </summary>
        internal bool IsHip(EdgePosition position)
        {
            XYZ pLast = GetCenterOfSurface();
            var distNow = position.PointDistance(pLast);
            pLast += Normal;
            var distNext = position.PointDistance(pLast);

            return distNext > distNow;
        }

        /// <summary>
        /// Orients the edge upward in Z, flattens it and the vector to the face centre, and tests
        /// the sign of their 2D cross product. Direction (1, 0) with centre offset (0, 1) gives
        /// cross Z = 1, so the centre is on the left.
        /// </summary>
        internal bool IsEdgeOnLeft(EdgePosition position)
        {
            XYZ pLast = GetCenterOfSurface();

            XYZ direction;
            XYZ s;

            if (position.Direction.Z<0)
            {
                direction = new(-position.Direction.X, -position.Direction.Y, 0);
                s = (pLast - (position.End));
            }
            else
            {
                direction = new(position.Direction.X, position.Direction.Y, 0);
                s = (pLast - (position.Start));
            }
            s = new(s.X, s.Y, 0);
            if (direction.CrossProduct(s).Z > 0) return true;
            return false;
        }

        /// <summary>
        /// Average of the start points of all edges in the loop.
        /// </summary>
        internal XYZ GetCenterOfSurface()
        {
            XYZ pLast = new();
            double pLastCount = 0;
            foreach (EdgePosition item in this.EdgeLoop)
            {
                pLast += item.Start;
                pLastCount++;
            }
            pLast /= pLastCount;

            return pLast;
        }

        /// <summary>
        /// Numbers this face's rafters in list order from the shared counter and leaves it past the
        /// last one: starting at 5 with three rafters gives 5, 6, 7 and index ends at 8.
        /// </summary>
        internal void Enumeratebeams(ref uint index)
        {
            foreach (RafterPosition item in this.Rafters)
            {
                item.ElementNumber = index;
                index++;
            }
        }

        /// <summary>
        /// Converts a display position to absolute Z and stores it in position. Without a level it
        /// is measured down from the top point, with a level up from its elevation. Top Z 8 and a
        /// position of 2 give 6 without a level.
        /// </summary>
        internal double CalculatBeaseGirderPosition(double displayPosition)
        {
            this.position.Display = displayPosition;
            if (_selectedLevel == null)
            {
                return VertMax.Point.Z - position.Interface;
            }
            else
            {
                return position.Interface + _selectedLevel.Elevation;
            }
        }

        /// <summary>
        /// Same conversion against an explicit level instead of the selected one.
        /// </summary>
        internal double CalculatBeaseGirderPosition(double displayPosition,Level insertLevel)
        {
            this.position.Display = displayPosition;
            if (insertLevel == null)
            {
                return VertMax.Point.Z - position.Interface;
            }
            else
            {
                return position.Interface + insertLevel.Elevation;
            }
        }

        /// <summary>
        /// Inverse of CalculatBeaseGirderPosition for the selected level: base 6 with top Z 8 and
        /// no level gives 2.
        /// </summary>
        private double CalculatDisplayGirderPosition(double basePosition)
        {

            if (_selectedLevel == null)
            {
                return RexValue.ConvertLengthInterfaceToDisplayValue(VertMax.Point.Z - basePosition);
            }
            else
            {
                return RexValue.ConvertLengthInterfaceToDisplayValue(basePosition - _selectedLevel.Elevation);
            }

        }
        internal double CalculatDisplayGirderPosition(double basePosition, Level selectedLevel)
        {
            if (selectedLevel == null)
            {
                return RexValue.ConvertLengthInterfaceToDisplayValue(VertMax.Point.Z - basePosition);
            }
            else
            {
                return RexValue.ConvertLengthInterfaceToDisplayValue(basePosition - selectedLevel.Elevation);
            }
        }

        /// <summary>
        /// Each edge that reaches the elevation contributes one point. Sorting along the girder
        /// direction puts points that bound a span inside the face next to each other.
        /// </summary>
        internal List<GriderIntersection> FindGirderIntersection(double basePosition)
        {
            var griderPoints = new List<GriderIntersection>();
            foreach (EdgePosition item in this.mainEdgeLoop)
            {
                var point = item.GetGrigerPoinFromElevetion(basePosition);
                if (point!=null)
                {
                    griderPoints.Add(new GriderIntersection(point, item,GridersDirection));
                }
                
            }
            griderPoints.Sort((x, y) => x.Horizontal.CompareTo(y.Horizontal));
            return griderPoints;
        }

        /// <summary>
        /// Converts the new position against referenceLevel, then back against the face's own
        /// level, because CreateGrider reads its position that way. The old girder is removed and
        /// its id recorded as deleted before the replacement is built.
        /// </summary>
        internal IEnumerable<Grider> MoveGrider(Grider grider, double newPosition, Level referenceLevel)
        {
            var basePosition = CalculatBeaseGirderPosition(newPosition, referenceLevel);
            Griders.Remove(grider);
            RoofGeometry.DeletedElements.Add(grider.Id);
            return this.CreateGrider(CalculatDisplayGirderPosition(basePosition), grider.Width.Display, grider.Height.Display, grider.H1.Display);
        }

        /// <summary>
        /// Pairs the sorted intersections as (0, 1), (2, 3) and so on, one girder per pair, with
        /// end conditions from the hip or valley of each edge. Four points give two girders. An odd
        /// count builds nothing and returns an empty list.
        /// </summary>
        internal IEnumerable<Grider> CreateGrider(double position, double width, double height, double h1)
        {
            var result = new List<Grider>();
            var basePosition = CalculatBeaseGirderPosition(position);
            Grider gg = null;
            var griderPoints = FindGirderIntersection(basePosition);
            if (griderPoints.Count % 2 == 0)
            {
                while (griderPoints.Count > 1)
                {
                    gg = new Grider(-1,this, RoofGeometry.GetHipValey(griderPoints[0].Edge), RoofGeometry.GetHipValey(griderPoints[1].Edge));
                    gg.Start = griderPoints[0].IntersectionPoint;
                    gg.End = griderPoints[1].IntersectionPoint;
                    gg.Height.Display = height;
                    gg.Width.Display = width;
                    gg.H1.Display = h1;
                    gg.SelectedLevel = SelectedLevel;
                    gg.BasePosition = basePosition;
                    // A girder whose two ends both belong to an existing girder is skipped, so
                    // repeated calls at the same elevation do not duplicate it.
                    if (Griders.FirstOrDefault(x => x.ContainEndPoint(gg.Start) && x.ContainEndPoint(gg.End))==null)
                    {
                        Griders.Add(gg);
                        result.Add(gg);
                    }
                    
                    // Removing the first two points each pass moves to the next pair.
                    griderPoints.RemoveAt(0);
                    griderPoints.RemoveAt(0);
                }
            }
            else
            {
                ApplicationException exception = new ApplicationException("Can't create grider");
            }
            return result;
        }

        /// <summary>
        /// Inserts a rafter halfway between element and its neighbour on the chosen side, or the
        /// face bound when there is none. At 2.0 with the next at 3.0 it lands at 2.5; as the last
        /// rafter at 2.0 with a maximum of 4.0 it lands at 3.0. The list is then re-sorted, and
        /// false means element was not in the list.
        /// </summary>
        internal bool AddRafter(RafterPosition element, bool shouldAddNext)
        {
            LinkedListNode<RafterPosition> n = Rafters.Find(element);
            var result = false;
            if (n!=null)
            {
                if (shouldAddNext)
                {
                    var median = n.Next != null ?
                        (n.Value.CoreLocation + n.Next.Value.CoreLocation) / 2 :
                        (n.Value.CoreLocation + MaxHorizontal) / 2;
                    var newRafter = this.CreateRafterProposition(median);
                    Rafters.AddAfter(n, newRafter);
                    result = true;
                }
                else
                {
                    var median = n.Previous != null ?
                        (n.Value.CoreLocation + n.Previous.Value.CoreLocation) / 2 :
                        (n.Value.CoreLocation + MinHorizontal) / 2;
                    var newRafter = this.CreateRafterProposition(median);
                    Rafters.AddBefore(n, newRafter);
                    result = true;
                }
                this.UpdateRafters();
            }
            return result;
            
        }

        /// <summary>
        /// Only rafters that already have an element id (not -1) are recorded for deletion in the
        /// model; new ones are just dropped from the list.
        /// </summary>
        internal void RemoveRafter(RafterPosition element)
        {
            if (Rafters.Contains(element))
            {
                if (element.Id !=-1)
                {
                    RoofGeometry.DeletedElements.Add(element.Id);
                }
                Rafters.Remove(element);
                UpdateRafters();
            }
        }

        /// <summary>
        /// Static switch shared by all faces; while false, MoveRafter(element) does nothing.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        internal static bool MoveEnable { get; set; }

        /// <summary>
        /// Recomputes the rafter's location from its edited gap, then refreshes the current viewer.
        /// </summary>
        internal void MoveRafter(RafterPosition element)
        {
            if (MoveEnable)
            {
                Rafters.MoveRafter(element);
                Storehouse.Instance.CurrentViewer.RefreshRafterView();
            }
            
        }

        /// <summary>
        /// Snaps the release point to a characteristic point and moves the rafter there. It fails
        /// when there is no snap point, fewer than two intersections, or any rafter, element
        /// included, within 0.2 of that location. Gaps are refreshed but the list is not re-sorted.
        /// </summary>
        internal bool MoveRafter(RafterPosition element,XYZ releasePoint)
        {
            var point = GetPointInRange(releasePoint);
            if (point != null && element != null)
            {
                var points = this.GetRafterIntersection(point.Horizontal);
                if (points.Count >1)
                {
                    if (Rafters.Count(x => Math.Abs(x.Location - point.Horizontal) < 0.2) == 0)
                    {
                        element.Move(points[0], points[1]);
                        element.CoreLocation = point.Horizontal;
                        var node = Rafters.Find(element);
                        if (node != null)
                        {
                            LinkedRafters.UpdateData(node);
                        }
                        return true;
                    }
                }
            }
            return false;
            
        }

        /// <summary>
        /// Moves the rafter to an exact horizontal location with no snapping or proximity check; it
        /// fails only when the line meets the loop fewer than twice.
        /// </summary>
        internal bool MoveRafterCore(RafterPosition element, double horizontal)
        {
            var points = GetRafterIntersection(horizontal);
            if (points.Count > 1)
            {
                element.Move(points[0], points[1]);
                element.CoreLocation = horizontal;
                var node = Rafters.Find(element);
                if (node != null)
                {
                    LinkedRafters.UpdateData(node);
                }
                Storehouse.Instance.CurrentViewer.RefreshRafterView();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets plan cut angles and offsets at both rafter ends. For each end it finds the loop
        /// edge under it, uses ridge or hip/valley geometry when the edge duplicates one, and takes
        /// angles from the neighbouring edge when the end lies within halfWidth of a corner.
        /// Internal edges add an offset for half the member's width.
        /// </summary>
        internal void SetRafterAngle(RafterPosition position, double halfWidth)
        {
            XYZ v;
            double angle, a, b;
            bool isLeft;

            XYZ temp = position.End - position.Start;
            XYZ horizontalVector = new(temp.X, temp.Y, 0);

            double halfPI = Math.PI / 2;

            //angle position
            var intEnd = this.EdgeLoop.FindEdge(position.End);
            // Side and neighbour edges come from the loop edge before any substitution by a ridge
            // or hip/valley below.
            isLeft =  position.IsPointOnLeft(intEnd.Start);
            var prev = this.EdgeLoop.GetEdgeBefore(intEnd);
            var next = this.EdgeLoop.GetEdgeAfrer(intEnd);
            
            foreach (Ridge ridge in RoofGeometry.RidgePositons)
            {
                if (ridge.IsDuplicated(intEnd))
                {
                    intEnd = ridge;
                    break;
                }
            }

            foreach (HipValley hv in RoofGeometry.HipValleyPositons)
            {
                if (hv.IsDuplicated(intEnd))
                {
                    intEnd = hv;
                    break;
                }
            }

            // Edge direction, neighbour vectors and the rafter are flattened to XY, so every angle
            // is measured in plan.
            if (isLeft)
            {
                v = new(intEnd.Direction.X, intEnd.Direction.Y, intEnd.Direction.Z);
                bool isRaftersBefor = prev.IsMyEndPoint(intEnd.Start);

                a = EdgePosition.DistanceBetween(intEnd.Start, position.End);
                b = EdgePosition.DistanceBetween(intEnd.End, position.End);
                var before = (isRaftersBefor) ? prev : next;
                var after = isRaftersBefor ? next : prev;
                XYZ startPB = before.GetNextEnd(intEnd.Start) - intEnd.Start;
                XYZ startPA = after.GetNextEnd(intEnd.End) - intEnd.End;

                startPB = new(startPB.X, startPB.Y, 0);
                startPA = new(startPA.X, startPA.Y, 0);
                v = new(v.X, v.Y, 0);

                angle = horizontalVector.AngleTo(v);

                // Within half the rafter width of the edge start, the cut follows the adjacent
                // edge instead, because the rafter reaches past the corner.
                if (a < halfWidth)
                {
                    position.EndLeftAng = horizontalVector.AngleTo(startPB) - halfPI;
                }
                else
                {
                    // Away from corners the cut follows the edge: a rafter at 60 degrees to the
                    // edge in plan gives left 30 degrees and right -30 degrees; a perpendicular
                    // one gives 0 and 0.
                    position.EndLeftAng = (halfPI - angle);
                }

                if (b < halfWidth)
                {
                    position.EndRightAng = horizontalVector.AngleTo(startPA) - halfPI;
                }
                else
                {
                    position.EndRightAng = -(halfPI - angle);
                }
            }
            else
            {
                // For an edge on the right the direction is reversed, and the roles of Start and
                // End swap, so left and right still refer to the rafter's own sides.
                v = new(-intEnd.Direction.X, -intEnd.Direction.Y, -intEnd.Direction.Z);
                bool isPrevBefore = prev.IsMyEndPoint(intEnd.End);

                a = EdgePosition.DistanceBetween(intEnd.End, position.End);
                b = EdgePosition.DistanceBetween(intEnd.Start, position.End);


                var before = (isPrevBefore) ? prev : next;
                var after = isPrevBefore ? next : prev;

                XYZ endPB = before.GetNextEnd(intEnd.End) - intEnd.End;
                XYZ endPA = after.GetNextEnd(intEnd.Start) - intEnd.Start;

                endPB = new(endPB.X, endPB.Y, 0);
                endPA = new(endPA.X, endPA.Y, 0);
                v = new(v.X, v.Y, 0);

                angle = horizontalVector.AngleTo(v);

                if (a < halfWidth)
                {
                    position.EndLeftAng = horizontalVector.AngleTo(endPB) - halfPI;
                }
                else
                {
                    position.EndLeftAng = (halfPI - angle);
                }

                if (b < halfWidth)
                {
                    position.EndRightAng = horizontalVector.AngleTo(endPA) - halfPI;
                }
                else
                {
                    position.EndRightAng = -(halfPI - angle);
                }
            }

            // Half the edge member's width, widened by the cosine of the slope on the rafter's
            // side and then, for hips and valleys, by the sine of the plan angle. Width 0.2 on a
            // 30 degree side at 90 degrees gives 0.1 / 0.866 = 0.1155.
            if (intEnd.IsInternal)
            {
                var offset = intEnd.Width.Interface * 0.5;
                if (intEnd.IsOnLeft(position))
                {
                    offset /= Math.Cos(intEnd.LeftSlope);
                }
                else
                {
                    offset /= Math.Cos(intEnd.RightSlope);
                }
                bool isRidge = false;
                if (intEnd is Ridge)
                {
                    // Ridge ends are cut square. The offset is dropped when the ridge type is
                    // Disabled or Without, so the rafter runs to the ridge line.
                    isRidge = (intEnd as Ridge).RidgeType == RidgeTypeEnum.Disabled ||
                        (intEnd as Ridge).RidgeType == RidgeTypeEnum.Without;
                    position.EndLeftAng = 0;
                    position.EndRightAng = 0;
                    position.EndOffset = isRidge ? 0 : offset;
                }
                else if (intEnd != null)
                {
                    var beta = position.Direction.AngleTo(intEnd.Direction);
                    offset /= Math.Sin(beta);
                    position.EndOffset = offset;
                }

            }


            // The start end repeats the same steps with the plan vector reversed, so angles are
            // measured looking back along the rafter. Only hips and valleys are substituted here,
            // not ridges.
            var intStart = this.EdgeLoop.FindEdge(position.Start);

            isLeft = position.IsPointOnLeft(intStart.Start);
            prev = this.EdgeLoop.GetEdgeBefore(intStart);
            next = this.EdgeLoop.GetEdgeAfrer(intStart);
            horizontalVector = new(-horizontalVector.X, -horizontalVector.Y, 0);

            foreach (HipValley hv in RoofGeometry.HipValleyPositons)
            {
                if (hv.IsDuplicated(intStart))
                {
                    intStart = hv;
                    break;
                }
            }

            if (isLeft)
            {
                v = new(intStart.Direction.X, intStart.Direction.Y, intStart.Direction.Z);
                bool isPrevBefore = prev.IsMyEndPoint(intStart.Start);
                a = EdgePosition.DistanceBetween(intStart.Start, position.Start);
                b = EdgePosition.DistanceBetween(intStart.End, position.Start);
                var before = (isPrevBefore) ? prev : next;
                var after = isPrevBefore ? next : prev;
                XYZ startPB = before.GetNextEnd(intStart.Start) - intStart.Start;
                XYZ startPA = after.GetNextEnd(intStart.End) - intStart.End;

                startPB = new(startPB.X, startPB.Y, 0);
                startPA = new(startPA.X, startPA.Y, 0);

                v = new(v.X, v.Y, 0);


                angle = horizontalVector.AngleTo(v);

                if (a < halfWidth)
                {
                    position.StartLeftAng = horizontalVector.AngleTo(startPB) - halfPI;
                }
                else
                {
                    position.StartLeftAng = (halfPI - angle);
                }

                if (b < halfWidth)
                {
                    position.StartRightAng = horizontalVector.AngleTo(startPA) - halfPI;
                }
                else
                {
                    position.StartRightAng = -(halfPI - angle);
                }
            }
            else
            {
                v = new(-intStart.Direction.X, -intStart.Direction.Y, -intStart.Direction.Z);
                bool isPrevBefore = prev.IsMyEndPoint(intStart.End);

                a = EdgePosition.DistanceBetween(intStart.End, position.Start);
                b = EdgePosition.DistanceBetween(intStart.Start, position.Start);


                var before = (isPrevBefore) ? prev : next;
                var after = isPrevBefore ? next : prev;

                XYZ endPB = before.GetNextEnd(intStart.End) - intStart.End;
                XYZ endPA = after.GetNextEnd(intStart.Start) - intStart.Start;

                endPB = new(endPB.X, endPB.Y, 0);
                endPA = new(endPA.X, endPA.Y, 0);

                v = new(v.X, v.Y, 0);

                angle = horizontalVector.AngleTo(v);

                if (a < halfWidth)
                {
                    position.StartLeftAng = horizontalVector.AngleTo(endPB) - halfPI;
                }
                else
                {
                    position.StartLeftAng = (halfPI - angle);
                }

                if (b < halfWidth)
                {
                    position.StartRightAng = horizontalVector.AngleTo(endPA) - halfPI;
                }
                else
                {
                    position.StartRightAng = -(halfPI - angle);
                }
            }

            if (intStart.IsInternal && intStart!=null)
            {
                var offset = intStart.Width.Interface * 0.5;
                if (intStart.IsOnLeft(position))
                {
                    offset /= Math.Cos(intStart.LeftSlope);
                }
                else
                {
                    offset /= Math.Cos(intStart.RightSlope);
                }
                var beta = position.Direction.AngleTo(intStart.Direction);
                offset /= Math.Sin(beta);
                position.StartOffset = offset;
            }
            
        }        

        /// <summary>
        /// Creates or updates the Revit beams for one rafter. Each interval, or the whole rafter
        /// when there are none, first gets a chance to find its existing instance; only if that
        /// stays null is a new beam placed on the first level along its line. The returned state is
        /// the default one.
        /// </summary>
        internal CreationState Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app, RafterPosition position)
        {
            Document doc = new UIApplication(app).ActiveUIDocument.Document;
            CreationState state = new();
            
            var counter = position.Intervals.Count;
            // Cut angles are computed first with just under half the width, because the parameter
            // setters below read them.
            this.SetRafterAngle(position, position.Width.Interface * 0.49);
            if (counter>0)
            {
                for (int i = 0;i<counter;i++)
                {
                    var temp = position.Intervals[i];
                    temp.SetFamilyInstance(doc);
                    if (temp.instance == null)
                    {
                        Line l = app.Create.NewLine(temp.Start,temp.End,true);
                        temp.instance = doc.Create.NewFamilyInstance(l,ext.Data.RafterBeamSymbol,ext.Data.Levels[0],StructuralType.Beam);
                        ext.SetHost(temp.instance);
                    }
                    // The first interval gets start parameters, the last end parameters, the rest
                    // generic ones. A single interval only receives the start parameters.
                    if (i==0)
                    {
                        position.SetStartIntervalParameters(ext, temp.instance, temp, slopeAng,RaftersProppedByRidge,i+1);
                    }
                    else if (i==counter-1)
                    {
                        position.SetEndIntervalParameters(ext, temp.instance, temp, slopeAng, RaftersProppedByRidge, i+1);
                    }
                    else
                    {
                        position.SetIntervalParameters(ext, temp.instance, temp,i+1);
                    }
                    
                }
            }
            else
            {
                position.SetFamilyInstance(doc);
                if (position.instance == null)
                {
                    Line l = app.Create.NewLine(position.Start, position.End, true);
                    position.instance = doc.Create.NewFamilyInstance(l, ext.Data.RafterBeamSymbol, ext.Data.Levels[0], StructuralType.Beam);
                    ext.SetHost(position.instance);
                }
                position.SetParameters(ext, position.instance, this.slopeAng);
            }

            return state;
        }

        /// <summary>
        /// Creates the model elements for each opening; any exception stops the loop, skips the
        /// remaining openings and returns false.
        /// </summary>
        internal bool Create(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
        {
            bool success = true;
            try
            {
                foreach (var opening in this.mainEdgeLoop.Openings)
                {
                    opening.Create(ext, app);
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Rebuilds all rafters for a spacing. It resets existing rafters and openings, places
        /// rafters on each ridge span and fills the gaps before, between and after them, then
        /// sorts, numbers and links the result. Ends already covered by ridge rafters are skipped
        /// so no location is used twice.
        /// </summary>
        internal void CalculateRafterPosition(double distance)
        {
            foreach (RafterPosition r in raftersLinkedList)
            {
                // Created rafters pass the deleted-element list to InsertId before they are
                // discarded.
                if (r.ElementState == ElementState.Created)
                {
                    r.InsertId(RoofGeometry.DeletedElements);
                }
                r.ClearOpenings();
            }
            foreach (MainEdgeLoop.RoofOpening o in mainEdgeLoop.Openings)
            {
                o.Clear();            
            }
            this.raftersLinkedList.Clear();

            var halfWidth = Width.Interface / 2;
            beamLocationList.Clear();
            this._ridges.Sort();

            var ridgeCount = this._ridges.Count;
            if (ridgeCount > 0)
            {
                RidgeHorizontalHelper prev = null;
                this._ridges.Sort();
                for (int i = 0; i < ridgeCount; i++)
                {
                    var ridge = this._ridges[i];
                    ridge.Distance = distance;
                    ridge.HalfRafterWidth = halfWidth;
                    CalculateRaftersOnRidge(ridge);
                    if (i == 0)
                    {
                        // Before the first ridge: fill from the face minimum, inset by half a
                        // rafter width, up to the ridge start, skipping the ridge rafter already
                        // placed there.
                        CalculateRaftersOnDistance(HorMin.Horizontal + halfWidth, ridge.MinPosition, distance,false,true);
                    }
                    if (i == ridgeCount -1)
                    {
                        // After the last ridge: fill from its end to the face maximum, inset by
                        // half a rafter width, skipping the ridge rafter.
                        CalculateRaftersOnDistance(ridge.MaxPosition, HorMax.Horizontal - halfWidth, distance,true,false);
                    }
                    if (prev != null)
                    {
                        // Between ridges both ends already hold ridge rafters, so both are
                        // skipped.
                        CalculateRaftersOnDistance(prev.MaxPosition, ridge.MinPosition, distance, true, true);
                    }
                    prev = ridge; 
                }
            }
            else
            {
                // Without ridges the full horizontal extent is filled with no half-width inset and
                // no skipped ends.
                this.CalculateRaftersOnDistance(this.HorMin.Horizontal, this.HorMax.Horizontal, distance,false,false);
            }

            if (beamLocationList != null && beamLocationList.Count > 0)
            {
                beamLocationList.Sort((x, y) => x.Location.CompareTo(y.Location));
                
                uint index = 1;
                foreach (RafterPosition rafter in beamLocationList)
                {
                    rafter.ElementNumber = index++;
                    this.raftersLinkedList.AddLast(rafter);
                }
                var firstRafter = beamLocationList.FirstOrDefault();

                // When the first rafter's gap to the face minimum equals half its width (the ridge
                // branch places it there), it is snapped to the face minimum; the last rafter is
                // treated the same way at the maximum.
                if (firstRafter != null && firstRafter.PrevBeam.Display == firstRafter.Width.Display / 2)
                {
                    firstRafter.SetMinSnap(this.MinHorizontal);
                }

                var lastRaftar = beamLocationList.LastOrDefault();

                if (lastRaftar != null && lastRaftar.NextBeam.Display == lastRaftar.Width.Display / 2)
                {
                    lastRaftar.SetMaxSnap(this.MaxHorizontal);
                }
            }
        }

        /// <summary>
        /// Evenly spaces rafters with a gap no smaller than distance, both ends included unless
        /// skipped. From 0 to 5 with distance 0.6: factor = floor(8.33) = 8, gap = 0.625, giving
        /// positions 0, 0.625, ... 5.
        /// </summary>
        private void CalculateRaftersOnDistance(double horMin, double horMax, double distance,bool skipMin, bool skipMax)
        {
                var orig = Math.Abs(horMax - horMin);
                var factor = Math.Floor(orig / distance);
                var newDistance = orig / factor;
                for (int i = 0; i <= factor; i++)
                {
                    var position = horMin + i * newDistance;
                    if (i == 0 && skipMin)
                    {
                        continue;
                    }
                    if (i == factor && skipMax)
                    {
                        continue;
                    }
                    CreateRafterProposition(position);
                }
        }

        /// <summary>
        /// Spans the ridge with Count + 1 evenly spaced rafters snapped to the ridge ends. A ridge
        /// span of 3.0 with distance 0.8 gives count 3, spacing 1.0 and four rafters. A span
        /// shorter than distance has count 0 and gets one rafter at each end, which also avoids
        /// dividing by zero in RealDistance.
        /// </summary>
        private void CalculateRaftersOnRidge(RidgeHorizontalHelper ridge)
        {
            var d = ridge.RealDistance;
            var min = ridge.MinPosition;
            var count = ridge.Count;
            if (count ==0)
            {
                this.CreateRafterProposition(
                    ridge.MinPosition
                    ).SetMinSnap(ridge.MinBase);
                this.CreateRafterProposition(
                    ridge.MaxPosition
                    ).SetMaxSnap(ridge.MaxBase);
                return;
            }
            for (int i = 0; i <= count; i++)
            {
                var position = min + (i * d);
                var raftetPos = this.CreateRafterProposition(position);
                if (i == 0)
                {
                    raftetPos.SetMinSnap(ridge.MinBase);
                }
                else if (i == count)
                {
                    raftetPos.SetMaxSnap(ridge.MaxBase);
                }
            }
        }

        /// <summary>
        /// Builds a rafter between the first two loop crossings at the location, sized like the
        /// face, and returns null when there are fewer than two. A rafter not longer than twice its
        /// larger cross dimension is returned but not stored: width 0.1 and height 0.24 need more
        /// than 0.48.
        /// </summary>
        private RafterPosition CreateRafterProposition(double insertPosition)
        {
            RafterPosition r = null;
            var list = this.GetRafterIntersection(insertPosition);
            if (list.Count > 1)
            {
                r = new RafterPosition(list[0], list[1], insertPosition, this);
                r.Height.Interface = (this.Height.Interface);
                r.Width.Interface = (this.Width.Interface);
                if (r.Length > 2 * Math.Max(Width.Interface, Height.Interface))
                {
                    beamLocationList.Add(r);
                }
            }
            return r;
        }

        /// <summary>
        /// Collects where the rafter line at this location crosses each edge, in loop order. With
        /// more than two hits, almost-equal neighbouring points, such as a vertex shared by two
        /// edges, are merged; i-- re-checks the same slot after a removal.
        /// </summary>
        private List<XYZ> GetRafterIntersection(double location)
        {
            var result = new List<XYZ>();
            XYZ p;
            foreach (EdgePosition item in this.mainEdgeLoop)
            {
                p = item.GetRafterPoint(location, this.BeamsDirection, this.GridersDirection);
                if (p!=null)
                {
                    result.Add(p);
                }
            }
            if (result.Count>2)
            {
                for (int i = 1; i < result.Count; i++)
                {
                    if (result[i-1].IsAlmostEqualTo(result[i]))
                    {
                        result.RemoveAt(i--);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Spacing must be set first; openings are initialised after the rafters exist because they
        /// depend on them.
        /// </summary>
        internal void CalculateBeamPositions()
        {
            this.CalculateRafterPosition(Spacing.Interface);
            this.ElementState = ElementState.Proposition;
            this.InitOpenings();
        }

        /// <summary>
        /// Finds another edge meeting this edge's start and returns that edge's far end, or null
        /// when no other edge touches the start.
        /// </summary>
        internal XYZ FindPoint(EdgePosition edge)
        {
            var branch = EdgeLoop.FindAll(item => item.IsMyEndPoint(edge.Start));
            branch.Remove(edge);
            if (branch.Count > 0)
            {
                return branch[0].GetNextEnd(edge.Start);
            }
            return null;
        }

        /// <summary>
        /// Returns the first edge shared with bsf whose copies both have no normal yet, marks both
        /// copies internal, links both faces and gives them the summed face normal. Once marked,
        /// the pair does not match again on a later call.
        /// </summary>
        internal EdgePosition FindCommonEdge(BeamSystemFace bsf)
        {
            foreach (EdgePosition item in this.EdgeLoop)
            {
                foreach (EdgePosition item2 in bsf.EdgeLoop)
                {
                    if (item.IsDuplicated(item2) && item.Normal.IsZeroOrNull() && item2.Normal.IsZeroOrNull())
                    {
                        item.Normal = this.Normal + bsf.Normal;
                        item2.Normal = item.Normal;
                        item.SetFaces(this, bsf);
                        item2.SetFaces(this, bsf);
                        item.IsInternal = item2.IsInternal = true;
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The face is visited first; its rafters are visited only when the visitor returns true.
        /// Girders are not visited.
        /// </summary>
        internal override void Accept(Visitor visitor)
        {
            if (visitor.Visit(this))
            {
                foreach(LinearElement r in this.Rafters)
                {
                    r.Accept(visitor);
                }
            }
        }

        /// <summary>
        /// Shifts position by halfwidth times cos(slope), then interpolates along the rafter by
        /// vertical coordinate. Ends at vertical 0 and 4 with position 1 give a quarter of the way
        /// along. Positions outside the rafter extrapolate past its ends.
        /// </summary>
        internal XYZ GetOpeningFramePoint(LinearElement rafter, double position, double halfwidth)
        {
            var p1 = new XYZHelper(rafter.Start);
            var p2 = new XYZHelper(rafter.End);
            position += halfwidth * Math.Cos(this.SlopeAngel.Interface);
            p1.CastPointOnVector(this.BeamsDirection, this.GridersDirection);
            p2.CastPointOnVector(this.BeamsDirection, this.GridersDirection);
            var vResult = (position - p1.Vertical) / (p2.Vertical - p1.Vertical);
            return rafter.Start + (rafter.End - rafter.Start).Multiply(vResult);
        }

        /// <summary>
        /// Same interpolation without the shift, along the vertical or horizontal coordinate as
        /// chosen.
        /// </summary>
        internal XYZ GetOpeningFramePoint(LinearElement rafter, double position, bool verical)
        {
            var p1 = new XYZHelper(rafter.Start);
            var p2 = new XYZHelper(rafter.End);
            p1.CastPointOnVector(this.BeamsDirection, this.GridersDirection);
            p2.CastPointOnVector(this.BeamsDirection, this.GridersDirection);
            var vResult = (verical) ? ((position - p1.Vertical) / (p2.Vertical - p1.Vertical)) :
                 ((position - p1.Horizontal) / (p2.Horizontal - p1.Horizontal));
            return rafter.Start + (rafter.End - rafter.Start).Multiply(vResult);
        }

        /// <summary>
        /// Clears the geometry shared by all faces; methods that read RoofGeometry need it assigned
        /// again afterwards.
        /// </summary>
        internal static void Dispose()
        {
            BeamSystemFace.RoofGeometry = null;
        }


        /// <summary>
        /// Rafter list that keeps each rafter's PrevBeam and NextBeam gaps consistent when it
        /// changes. The add and remove members hide the base ones with new, so calls through a
        /// plain LinkedList reference skip the gap update. End gaps are measured to the parent
        /// face's bounds.
        /// </summary>
        [Serializable]
        internal class LinkedRafters : LinkedList<RafterPosition>
        {
            private double _min, _max;
            internal LinkedRafters(double min, double max)
            {
                this._min = min;
                this._max = max;
            }

            /// <summary>
            /// Appends in list order and numbers the rafters from 1; existing nodes are neither
            /// cleared nor renumbered.
            /// </summary>
            internal void AddRange(List<RafterPosition> list)
            {
                var index = 1u;
                list.ForEach((x) => 
                { 
                    x.ElementNumber = index++;
                    this.AddLast(x);
 
                });
            }

            /// <summary>
            /// Reacts to a user-edited gap. If NextBeam no longer matches the real distance, the
            /// rafter is placed that far before its next neighbour (or the maximum); otherwise a
            /// changed PrevBeam places it after the previous one. With the next rafter at 5.0 and
            /// NextBeam set to 1.2 it moves to 3.8. When both changed, NextBeam wins.
            /// </summary>
            internal void MoveRafter(RafterPosition element)
            {
                var node = Find(element);
                if (node != null)
                {
                    double val = element.CoreLocation;
                    if (!node.Value.NextBeam.Interface.Equals(DistanceToNextBeam(node)))
                    {
                        if (node.Next == null)
                        {
                            val = _max - element.NextBeam.Interface;
                        }
                        else
                        {
                            val = node.Next.Value.CoreLocation - element.NextBeam.Interface;
                        }

                    }
                    else if (!node.Value.PrevBeam.Interface.Equals(DistanceToPrevBeam(node)))
                    {
                        if (node.Previous == null)
                        {
                            
                            val = _min + element.PrevBeam.Interface;
                        }
                        else
                        {
                            val = node.Previous.Value.CoreLocation + element.PrevBeam.Interface;
                        }
                    }
                    // The move only applies when the new line still crosses the loop at least
                    // twice; otherwise the location and gaps stay as they were.
                    var points = element.ParentFace.GetRafterIntersection(val);
                    if (points.Count > 1)
                    {
                        element.CoreLocation = val;
                        element.Move(points[0], points[1]);
                        UpdateData(node);
                    }
                }
            }
            /// <summary>
            /// Each added node gets its gaps recomputed, which also updates both neighbours.
            /// </summary>
            public new LinkedListNode<RafterPosition> AddAfter(LinkedListNode<RafterPosition> node, RafterPosition value)
            {
                var temp = base.AddAfter(node, value);
                UpdateData(temp);
                return temp;
            }

            public new LinkedListNode<RafterPosition> AddBefore(
                                LinkedListNode<RafterPosition> node, RafterPosition value)
            {
                var temp = base.AddBefore(node, value);
                UpdateData(temp);
                return temp;          
            }

            public new LinkedListNode<RafterPosition> AddFirst(RafterPosition value)
            {
                var temp = base.AddFirst(value);
                UpdateData(temp);
                return temp;
            }

            public new LinkedListNode<RafterPosition> AddLast(RafterPosition value)
            {
                var temp = base.AddLast(value);
                UpdateData(temp);
                return temp;
            }

            /// <summary>
            /// After removal both former neighbours are refreshed, so their gaps bridge the removed
            /// rafter. Returns false when the value is not in the list.
            /// </summary>
            public new bool Remove(RafterPosition value)
            {
                var node = Find(value);
                if (node!=null)
                {
                    var next = node.Next;
                    var prev = node.Previous;
                    base.Remove(value);
                    if (next != null)
                    {
                        UpdateData(next);
                    }
                    if (prev != null)
                    {
                        UpdateData(prev);
                    }
                    return true;
                }
                return false;
                
            }

            /// <summary>
            /// Removes the node without updating any gaps.
            /// </summary>
            public new void Remove(LinkedListNode<RafterPosition> node)
            {
                base.Remove(node);
            }

            private static double DistanceToPrevBeam(LinkedListNode<RafterPosition> node)
            {
               var val = 0d;
                if (node.Previous != null)
                {
                    val = node.Value.CoreLocation - node.Previous.Value.CoreLocation;
                }
                else
                {
                    val = node.Value.CoreLocation - node.Value.ParentFace.MinHorizontal;
                }
                return val;
            }

            private static double DistanceToNextBeam(LinkedListNode<RafterPosition> node)
            {
                var val = 0d;
                if (node.Next != null)
                {
                    val = node.Next.Value.CoreLocation - node.Value.CoreLocation;
                }
                else
                {
                    val = node.Value.ParentFace.MaxHorizontal - node.Value.CoreLocation;
                }
                return val;
            }

            /// <summary>
            /// Writes the gap to each neighbour into both rafters, or to the face bound at the list
            /// ends. At 2.0 between 1.0 and 3.5, PrevBeam is 1.0 and NextBeam 1.5, and the
            /// neighbours get the matching values.
            /// </summary>
            internal static void UpdateData(LinkedListNode<RafterPosition> node)
            {
                double val;
                if (node.Next != null)
                {
                    val = node.Next.Value.CoreLocation - node.Value.CoreLocation;
                    node.Value.NextBeam.Interface = val;
                    node.Next.Value.PrevBeam.Interface = val;
                }
                else
                {
                    val = node.Value.ParentFace.MaxHorizontal - node.Value.CoreLocation;
                    node.Value.NextBeam.Interface = val;
                }
                if (node.Previous != null)
                {
                    val = node.Value.CoreLocation - node.Previous.Value.CoreLocation;
                    node.Value.PrevBeam.Interface = val;
                    node.Previous.Value.NextBeam.Interface = val;
                }
                else
                {
                    val = node.Value.CoreLocation - node.Value.ParentFace.MinHorizontal;
                    node.Value.PrevBeam.Interface = val;
                }
            }

        }

        /// <summary>
        /// Ridge span on the face in horizontal coordinates; ordering by the lower end lets ridges
        /// be processed from left to right.
        /// </summary>
        [Serializable]
        internal class RidgeHorizontalHelper : IComparable<RidgeHorizontalHelper>
        {
            /// <summary>
            /// Projects both ridge ends on the horizontal direction and keeps the lower one as Min.
            /// </summary>
            internal RidgeHorizontalHelper(Ridge ridge, XYZ horizontalDir)
            {
                var p1 = new XYZHelper(ridge.Start);
                var p2 = new XYZHelper(ridge.End);
                p1.CastPointOnHorizontalVector(horizontalDir);
                p2.CastPointOnHorizontalVector(horizontalDir);
                if (p1.Horizontal > p2.Horizontal)
                {
                    Max = p1;
                    Min = p2;
                }
                else
                {
                    Max = p2;
                    Min = p1;

                }

            }

            private XYZHelper Min { get; set; }

            private XYZHelper Max { get; set; }

            internal double HalfRafterWidth { get; set; }

            /// <summary>
            /// Inset by half a rafter width so a rafter placed here stays inside the ridge span;
            /// MaxPosition does the same from the other end.
            /// </summary>
            internal double MinPosition
            {
                get
                {
                    return Min.Horizontal + HalfRafterWidth;
                }
            }

            internal double MaxPosition
            {
                get
                {
                    return Max.Horizontal - HalfRafterWidth;
                }
            }

            internal double MinBase
            {
                get
                {
                    return Min.Horizontal;
                }
            }

            internal double MaxBase
            {
                get
                {
                    return Max.Horizontal;
                }
            }

            internal double Distance { get; set; }

            /// <summary>
            /// Usable length between the two inset positions.
            /// </summary>
            internal double Range
            {
                get
                {
                    return Math.Abs(this.MinPosition - this.MaxPosition);
                    
                }
            }

            internal double RealDistance
            {
                get
                {
                    // Evenly spreads Count gaps over Range, each at least Distance: a range of 3.0
                    // with distance 0.8 gives 1.0.
                    return Range / Math.Floor(Range / Distance);
                }
            }

            /// <summary>
            /// Number of gaps, not rafters; a range shorter than Distance gives 0.
            /// </summary>
            internal double Count
            {
                get
                {
                    return Math.Floor(Range / Distance);
                }
            }

            public int CompareTo(RidgeHorizontalHelper other)
            {
                return this.Min.Horizontal.CompareTo(other.Min.Horizontal);
            }
        }

        /// <summary>
        /// One point where a girder elevation crosses an edge, with its coordinate along the girder
        /// direction used for sorting.
        /// </summary>
        internal class GriderIntersection
        {
            internal XYZ IntersectionPoint { get; private set; }
            internal EdgePosition Edge { get; private set; }
            internal double Horizontal { get; private set; }

            internal GriderIntersection(XYZ point, EdgePosition edge, XYZ griderDir)
            {
                IntersectionPoint = point;
                Edge = edge;
                Horizontal = point.CastPointOnVector(griderDir);
            }
        }
    }
}

/*
 * Models one rafter on a roof face: its endpoints (ordered so Start is the lower one), section
 * size, end cut angles and offsets, and its spacing to neighbouring rafters. Openings registered
 * with AddOpening split the rafter into intervals, with a parallel dash list of segment and gap
 * lengths; both are rebuilt whenever an opening's vertical size changes. On the Revit side, Create
 * records the endpoints, the SetParameters family writes family parameters, and CompareState/Check
 * compare stored and current endpoints to pick the element state. Custom ISerializable support,
 * with AfterDeserialization marking the rafter Created when it or any interval still has a Revit
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using REX.Common;
using REX.WoodenConstruction.Main;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ExtensionImplementation.Interfaces;
using REX.WoodenConstruction.Serialization;
using Autodesk.REX.Common;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ResourcesCore;
using XYZ = Autodesk.Revit.DB.XYZ;
using Element = Autodesk.Revit.DB.Element;
using SerializableXYZ = REX.WoodenConstruction.Serialization.XYZ;
using System.Windows;
using REX.WoodenConstruction.Enums;

namespace REX.WoodenConstruction.Main.ConcreteElements
{
	/// <summary>
	/// Клас позиция у кровельной конструкции.
	/// </summary>
	[Serializable]
	public class RafterPosition:LinearElement, IExtractable, ISerializable
	{
        #region Fields
        private RexValue _cutting = new RexValue(REXUnits.EnumUnits.Dimensions_Length, REXInterfaceType.Decimal);
        /// <summary>
        /// Spacing to the neighbouring rafters, kept in base units and edited through
        /// NextBeamDisplay/PrevBeamDisplay, whose setters ask the parent face to reposition this
        /// rafter.
        /// </summary>
        private RexValue _nextBeam = new RexValue(REXUnits.EnumUnits.Dimensions_Length, REXInterfaceType.Decimal);
        private RexValue _prevBeam = new RexValue(REXUnits.EnumUnits.Dimensions_Length, REXInterfaceType.Decimal);

        /// <summary>
        /// Alternating solid-segment and opening-gap lengths built by RecalcIntervals; with n
        /// openings it holds 2n+1 values, and with none it stays empty.
        /// </summary>
        private List<double> _dashList = new List<double>();

        /// <summary>
        /// Kept sorted by VerticalUpperBound so RecalcIntervals walks the openings from bottom to
        /// top; each entry has openingHandler subscribed.
        /// </summary>
        private List<MainEdgeLoop.RoofOpening> _openings = new List<MainEdgeLoop.RoofOpening>();
        /// <summary>
        /// Rafter pieces between openings, n+1 of them for n openings; empty when the rafter has no
        /// openings.
        /// </summary>
        private List<RafterInterval> _intervalList = new List<RafterInterval>();

        /// <summary>
        /// Cached only when the "h" or "b" family parameter is written; until then HorizontalOffset
        /// returns 0.
        /// </summary>
        private double? _heigth;
        private double? _width;

        /// <summary>
        /// The same delegate instance is kept so ClearOpenings can unsubscribe exactly what
        /// AddOpening subscribed.
        /// </summary>
        private EventHandler openingHandler;
        private double _ridgeSnapLocation;
        private double hCut;
        private double endCut;
        private Line _line;
        private double _location;

        string prec = "F2";

        #endregion

        #region Internal fields
        /// <summary>
        /// Returns the live list, so callers see and can change the same intervals RecalcIntervals
        /// rebuilds.
        /// </summary>
        internal List<RafterInterval> Intervals { get { return _intervalList; } }
        internal List<double> DashArray{get { return _dashList; }}

        internal RafterToRidgeSnap RidgeSnap { get; set; }
        /// <summary>
        /// Reads through to the parent face, so every rafter of a face shares one cutting value;
        /// CuttingDisplay edits that shared value.
        /// </summary>
        internal RexValue Cutting
        {
            get { return ParentFace.Cutting; }
        }

        public double CuttingDisplay
        {
            get { return Cutting.Display; }
            set { Cutting.Display = value; }
        }

        /// <summary>
        /// Straight-line distance between Start and End, e.g. Start (0,0,0) and End (3,0,4) give
        /// sqrt(9+0+16) = 5.
        /// </summary>
        internal double Length
        {
            get
            {
                double val = 0;
                for (int n = 0; n < 3; n++)
                {
                    double diff = Math.Abs(Start[n] - End[n]);
                    diff *= diff;
                    val += diff;
                }
                return Math.Sqrt(val);
            }
        }

        /// <summary>
        /// Write-once while the stored value is zero: setting 2.5 and then 3.0 keeps 2.5. A snap
        /// location that is genuinely 0 does not lock the value.
        /// </summary>
        internal double RidgeSnapLocation
        {
            get { return _ridgeSnapLocation; }
            set
            {
                if (_ridgeSnapLocation == 0)
                {
                    _ridgeSnapLocation = value;
                }
            }
        }

        public double HCut
        {
            get { return hCut; }
            set { hCut = value; OnPropertyChanged("HCut"); }
        }

        public double EndCut
        {
            get { return endCut; }
            set { endCut = value; OnPropertyChanged("EndCut"); }
        }

        /// <summary>
        /// When the rafter is snapped to the ridge at Min or Max, a width change moves it so its
        /// edge stays on the snap line: with snap 10 and width 0.2, the core moves to 10.1 for Min
        /// and 9.9 for Max. Both neighbour gaps then change, so both are notified.
        /// </summary>
        public override double WidthDisplay
        {
            get { return base.WidthDisplay; }
            set
            {
                if (base.WidthDisplay != value)
                {
                    base.WidthDisplay = value;

                    if (RidgeSnap == RafterToRidgeSnap.Min || RidgeSnap == RafterToRidgeSnap.Max)
                    {
                        double halfW = (Width.Interface) / 2;
                        ParentFace.MoveRafterCore(this, RidgeSnap == RafterToRidgeSnap.Min ? RidgeSnapLocation + halfW : RidgeSnapLocation - halfW);
                        OnPropertyChanged("PrevBeamDisplay");
                        OnPropertyChanged("NextBeamDisplay");
                    }
                }
            }
        }

        /// <summary>
        /// Endpoints recorded when the element was created or loaded; Check compares them with the
        /// current Start/End.
        /// </summary>
        internal XYZ OldStart { get; private set; }
        internal XYZ OldEnd { get; private set; }
        /// <summary>
        /// End minus Start, not normalised; set by SetEndPoints and restored by deserialization.
        /// </summary>
        internal XYZ Direction { get; private set; }


        /// <summary>
        /// End and start cut angles, written to family parameters A1/A2 (end) and A3/A4 (start).
        /// </summary>
        internal double EndLeftAng { get; set; }
        internal double EndRightAng { get; set; }

        internal double StartLeftAng { get; set; }
        internal double StartRightAng { get; set; }

        /// <summary>
        /// Offsets written to oX_Str/oX_End; a StartOffset of exactly 0 is also what enables the
        /// c_cut value.
        /// </summary>
        internal double StartOffset { get; set; }
        internal double EndOffset { get; set; }

        internal bool IsMain { get; set; }

        internal Collar AdjacentCollar { get; set; }

        /// <summary>
        /// Set by the geometry constructor or SetParent; it is not serialized, so it must be set
        /// again after loading before labels, slopes or moves are used.
        /// </summary>
        internal BeamSystemFace ParentFace { private set; get; }
        
        /// <summary>
        /// Slop
        /// </summary>
        public double Slope
        {
            // Display-unit slope of the parent face, or 0 when the rafter has no parent.
            get
            {
                if (ParentFace != null)
                    return ParentFace.SlopeAngel.Display;
                return 0;
            }
        }
        /// <summary>
        /// Slop
        /// </summary>
        public double SlopeInterface
        {
            // Interface-unit slope; HorizontalOffset passes it to Math.Sin, which takes radians.
            get
            {
                if (ParentFace != null)
                    return ParentFace.SlopeAngel.Interface;
                return 0;
            }
        }

        internal double HorizontalOffset
        {
            // Height divided by the sine of the slope, e.g. height 0.2 at 30 degrees (sine 0.5)
            // gives 0.4. A slope of 0 makes the sine 0, so the double division yields infinity, or
            // NaN if the height is also 0.
            get
            {
                if (_heigth != null)
                {
                    return _heigth.Value / Math.Sin(SlopeInterface);
                }
                return 0;
            }
        }

        /// <summary>
        /// Расстояние, в горизонтальном положении
        /// </summary>
        public double Location
        {
            // Rounded to two decimals for display; CoreLocation reads and writes the same field at
            // full precision.
            get { return Math.Round(_location, 2); }
            set { _location = value; }
        }

        internal double CoreLocation
        {
            get { return _location; }
            set { _location = value; }
        }


        internal RexValue PrevBeam { get { return _prevBeam; } }
        public double PrevBeamDisplay
        {
            get { return Math.Round(_prevBeam.Display, 2); }
            // The new gap is stored before MoveRafter runs, so the face repositions the rafter
            // from the updated value; both gaps are then notified because moving one side changes
            // the other.
            set
            {
                _prevBeam.Display = value;
                ParentFace.MoveRafter(this);
                OnPropertyChanged("PrevBeamDisplay");
                OnPropertyChanged("NextBeamDisplay");
            }
        }

        internal RexValue NextBeam { get { return _nextBeam; } }
        public double NextBeamDisplay
        {
            get { return Math.Round(_nextBeam.Display, 2); }
            set
            {
                // Same order as PrevBeamDisplay: store the gap, let the face move the rafter, then
                // refresh both neighbour gaps.
                _nextBeam.Display = value;
                ParentFace.MoveRafter(this);
                OnPropertyChanged("PrevBeamDisplay");
                OnPropertyChanged("NextBeamDisplay");
            }
        }
        #endregion



        #region Constructors
        /// <summary>
        /// Every other constructor chains here, so openingHandler is always created before openings
        /// can be added.
        /// </summary>
        private RafterPosition(int id)
            : base(id)
        {
            openingHandler = new EventHandler(opening_OnVerticalSizeChange);
        }
        /// <summary>
        /// Builds a new, not yet created rafter; SetEndPoints orders the points so Start has the
        /// lower Z.
        /// </summary>
        internal RafterPosition(XYZ endPoint0, XYZ endPoint1, double distance, BeamSystemFace face)
            :this(-1)
        {
            SetEndPoints(endPoint0, endPoint1);

            //distance - расстояние до точки отсчета горизонтали
            CoreLocation = distance;

            ElementState = ElementState.Proposition;
            ParentFace = face;
        }

        /// <summary>
        /// Rebuilds a rafter from an existing Revit element. Start/End are read only when the
        /// element's location is a line curve, which is also kept for GetPoint; otherwise they stay
        /// at their defaults. Check then compares them with the creation state to set ElementState.
        /// </summary>
        internal RafterPosition(Autodesk.Revit.ApplicationServices.Application app, CreationState state):this(state.ID)
        {
            Element element = app.GetElement(state.ID);
            if (element != null && (element.Location as LocationCurve) != null && (((element.Location) as LocationCurve).Curve as Line) != null)
            {
                Line line = ((element.Location) as LocationCurve).Curve as Line;
                Start = line.get_EndPoint(0);
                End = line.get_EndPoint(1);
                _line = line;
            }

            RidgeSnap = RafterToRidgeSnap.None;

            OldStart = CreationXyzToXyz(state.Location.Start);
            OldEnd = CreationXyzToXyz(state.Location.End);
            Check();
        }
        #endregion

        /// <summary>
        /// Adds every linked interval id and the rafter's own id to listId, skipping duplicates.
        /// Only the rafter's own Id and instance are reset afterwards, which unlinks it from its
        /// Revit element; interval ids are left as they are.
        /// </summary>
        internal void InsertId(List<int> listId)
        {
            foreach (var interval in _intervalList)
            {
                if (interval.Id > -1 && !listId.Contains(interval.Id))
                {
                    listId.Add(interval.Id);
                }
            }

            if (Id > -1 && !listId.Contains(Id))
            {
                listId.Add(Id);
                Id = -1;
                instance = null;
            }
        }

        #region Openings
        /// <summary>
        /// A duplicate opening is ignored. Sorting after each add keeps the bottom-to-top order
        /// that RecalcIntervals relies on.
        /// </summary>
        internal void AddOpening(MainEdgeLoop.RoofOpening opening)
        {
            if (!_openings.Contains(opening))
            {
                _openings.Add(opening);
                _openings.Sort((x, y) => x.VerticalUpperBound.CompareTo(y.VerticalUpperBound));
                opening.OnVerticalSizeChange += openingHandler;
            }
        }
		
		/// <summary>
		/// Unsubscribing before clearing stops removed openings from triggering further interval
		/// recalculation.
		/// </summary>
		internal void ClearOpenings()
        {
            foreach (var opening in _openings)
            {
                opening.OnVerticalSizeChange -= openingHandler;
            }
            _openings.Clear();
        }
        /// <summary>
        /// Queues any existing interval elements, and through InsertId the rafter's own element,
        /// for deletion. It then rebuilds the pieces. With one opening: piece 1 runs from Start to
        /// the frame point at the opening's lower bound, piece 2 from the frame point at its upper
        /// bound to End, and the dash list becomes [piece1 length, upper minus lower, piece2
        /// length]. Opening sides take the opening's HalfWidth as offset.
        /// </summary>
        internal void RecalcIntervals()
        {
            foreach (RafterInterval element in _intervalList)
            {
                // InsertId adds all interval ids at once and skips duplicates, so repeating it for
                // several linked intervals adds nothing new.
                if (element.Id > -1)
                {
                    InsertId(BeamSystemFace.RoofGeometry.DeletedElements);
                }
            }
            _intervalList.Clear();
            _dashList.Clear();
            if (_openings.Count > 0)
            {
                RafterInterval interval = new RafterInterval();
                interval.Start = Start;
                interval.StartOffset = StartOffset;
                foreach (MainEdgeLoop.RoofOpening opening in _openings)
                {
                    interval.End = opening.ParentFace.GetOpeningFramePoint(this, opening.VerticalLowerBound, true);
                    interval.EndOffset = opening.HalfWidth;
                    _dashList.Add(interval.Length);
                    _dashList.Add(opening.VerticalUpperBound - opening.VerticalLowerBound);
                    _intervalList.Add(interval);
                    interval = new RafterInterval();
                    interval.Start = opening.ParentFace.GetOpeningFramePoint(this, opening.VerticalUpperBound, true);
                    interval.StartOffset = opening.HalfWidth;
                }
                interval.End = End;
                interval.EndOffset = EndOffset;
                _dashList.Add(interval.Length);
                _intervalList.Add(interval);
            }
        }
        private void opening_OnVerticalSizeChange(object sender, EventArgs e)
        {
            RecalcIntervals();
        }
        #endregion
		
        /// <summary>
        /// After the endpoints are reordered the face refreshes its rafters. An element already in
        /// the model has its intervals rebuilt and its ids queued for deletion, then returns to
        /// Proposition so it will be created again at the new place.
        /// </summary>
        internal void Move(XYZ endPoint0, XYZ endPoint1)
        {
            SetEndPoints(endPoint0, endPoint1);

            if (ParentFace != null)
            {
                ParentFace.UpdateRafters();
            }

            if (ElementState != ElementState.Proposition)
            {
                if (_openings != null && _openings.Count > 0)
                {
                    RecalcIntervals();
                }
                InsertId(BeamSystemFace.RoofGeometry.DeletedElements);
                ElementState = ElementState.Proposition;
            }
        }
        /// <summary>
        /// The position is a Z height; k is the fraction of the rise from Start, e.g. Start.Z 0,
        /// End.Z 4 and position 1 give k 0.25. A horizontal rafter has d.Z 0, so the division
        /// yields infinity or NaN.
        /// </summary>
        internal XYZ GetOpeningFramePoint(double position)
        {
            double k = position - Start.Z;
            XYZ d = (this.End - this.Start);
            k = k / d.Z;
            return (this.Start + d.Multiply(k));
        }
        /// <summary>
        /// Uses the same fraction k as GetOpeningFramePoint, but when the Revit line is known it
        /// evaluates that curve with k as a normalised parameter instead of interpolating between
        /// Start and End.
        /// </summary>
        internal XYZ GetPoint(double position)
        {
            double k = position - Start.Z;

            XYZ d = (this.End - this.Start);
            k = k / d.Z;

            if (_line != null)
            {
                
                return _line.Evaluate(k, true);

            }

            return Start + d.Multiply(k);
        }
        /// <summary>
        /// Also used as the Mark parameter value; interval pieces append ".idx" to it.
        /// </summary>
        public override string ShortLabel
		{
            get { return string.Format("Ra {0}_{1}", ParentFace.Id, ElementNumber); }
        }

        public override string Label
		{
            get { return string.Format("{0} {1}_{2}", CommonStrings.RafterName, ParentFace.Id, ElementNumber); }
        }

        internal override void Accept(Visitor visitor)
		{
            visitor.Visit(this);
        }
		
        /// <summary>
        /// The face creates the Revit element; the current endpoints are stored in the returned
        /// state so a later CompareState can detect moves.
        /// </summary>
        internal CreationState Create(BeamSystemFace context, Extension ext, Autodesk.Revit.ApplicationServices.Application app)
		{
            CreationState state = context.Create(ext, app, this);
            state.Location.Start = new CreationState.XYZ(Start.X, Start.Y, Start.Z);
            state.Location.End = new CreationState.XYZ(End.X, End.Y, End.Z);
            return state;
        }

        /// <summary>
        /// Deletes the element from the active document only for a positive Id; Id itself is left
        /// unchanged.
        /// </summary>
        internal void Delete(Extension ext, Autodesk.Revit.ApplicationServices.Application app)
		{
            if (Id > 0)
			{
                ElementId rafterElementID = new ElementId(Id);
                UIApplication uiApp = new UIApplication(app);
                uiApp.ActiveUIDocument.Document.Delete(rafterElementID);
            }
        }
		
        /// <summary>
        /// Each value is written only if the family has that parameter. Section sizes are converted
        /// to Revit units and cached in _width/_heigth, which HorizontalOffset uses. Start angles
        /// go to A3/A4 and end angles to A1/A2, rounded to two decimals.
        /// </summary>
        internal virtual void SetParameters(Extension ext, Element element, double slope)
		{
            Parameter parameter = element.get_Parameter("b");
            if (parameter != null)
			{
                _width = Width[UnitInterfaceEnum.Revit];
                parameter.Set(_width.Value);
            }

            parameter = element.get_Parameter("h");
            if (parameter != null)
			{
                _heigth = Height[UnitInterfaceEnum.Revit];
                parameter.Set(_heigth.Value);
            }

            parameter = element.get_Parameter("A3");
            if (parameter != null)
			{
                parameter.Set(Math.Round(StartRightAng, 2));
            }
            parameter = element.get_Parameter("A4");
            if (parameter != null)
			{
                parameter.Set(Math.Round(StartLeftAng, 2));
            }
            parameter = element.get_Parameter("A1");
            if (parameter != null)
			{
                parameter.Set(Math.Round(EndRightAng, 2));
            }
            parameter = element.get_Parameter("A2");
            if (parameter != null)
			{
                parameter.Set(Math.Round(EndLeftAng, 2));
            }
            parameter = element.get_Parameter("Beta");
            if (parameter != null)
			{
                // Rafters without an end cut get Beta 0; the other types get the negated slope.
                double angel = (ParentFace.RaftersType == RafterTypeEnum.WithoutEndCut ? 0 : -slope);
                parameter.Set(angel);
            }
            parameter = element.get_Parameter("Alfa");
            if (parameter != null)
			{
                parameter.Set(slope);
            }
            parameter = element.get_Parameter("c_cut");
            if (parameter != null)
			{
                // The cut depth applies only to an EndCut rafter that starts with no offset;
                // otherwise 0 is written.
                double cut = (StartOffset == 0 && ParentFace.RaftersType == RafterTypeEnum.EndCut ? Cutting.Interface : 0);
                parameter.Set(cut);
            }
            parameter = element.get_Parameter("oX_Str");
            if (parameter != null)
			{
                parameter.Set(StartOffset);
            }
            parameter = element.get_Parameter("oX_End");
            if (parameter != null)
			{
                parameter.Set(EndOffset);
            }
            parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (parameter != null)
			{
                parameter.Set(ShortLabel);
            }


            parameter = element.get_Parameter(BuiltInParameter.SECTION_NAME);

            // Writable section names are reset by setting 0.
            if (parameter != null && !parameter.IsReadOnly)
            {

                parameter.Set(0);

            }

        }


        /// <summary>
        /// Writes a middle piece between two openings: all cut angles and slopes are 0, and only
        /// the piece's own offsets and a "label.idx " mark carry information.
        /// </summary>
        internal void SetIntervalParameters(Extension ext, Element element, 
            RafterInterval inter, int idx)
		{

            Parameter parameter = element.get_Parameter("b");
            if (parameter != null)
			{

                _width = Width[UnitInterfaceEnum.Revit];
                parameter.Set(_width.Value);
            }
            parameter = element.get_Parameter("h");
            if (parameter != null)
			{
                _heigth = Height[UnitInterfaceEnum.Revit];
                parameter.Set(_heigth.Value);
            }
            parameter = element.get_Parameter("A3");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A4");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A1");
            if (parameter != null)
			{ 
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A2");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("Beta");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("Alfa");
            if (parameter != null)
			{
                parameter.Set(0);
            }

            parameter = element.get_Parameter("oX_Str");
            if (parameter != null)
			{
                parameter.Set(inter.StartOffset);
            }
            parameter = element.get_Parameter("oX_End");
            if (parameter != null)
			{
                parameter.Set(inter.EndOffset);
            }

            parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (parameter != null)
			{
                parameter.Set(string.Format("{0}.{1} ", ShortLabel, idx));
            }


            parameter = element.get_Parameter(BuiltInParameter.SECTION_NAME);

            if (parameter != null && !parameter.IsReadOnly)
            {

                parameter.Set(0);

            }
        }

        /// <summary>
        /// Writes the lowest piece: it takes the rafter's start angles, start offset, Beta and
        /// c_cut, while the end angles and Alfa are 0, and its end offset comes from the piece (the
        /// opening's half width).
        /// </summary>
        internal void SetStartIntervalParameters(Extension ext, Element element, 
            RafterInterval inter, double slope,
            bool proped, int idx)
		{

            Parameter parameter = element.get_Parameter("b");
            if (parameter != null)
			{
                _width = Width[UnitInterfaceEnum.Revit];
                parameter.Set(_width.Value);
            }
            parameter = element.get_Parameter("h");
            if (parameter != null)
			{
                _heigth = Height[UnitInterfaceEnum.Revit];
                parameter.Set(_heigth.Value);
            }
            parameter = element.get_Parameter("A3");
            if (parameter != null)
			{
                parameter.Set(StartRightAng);
            }
            parameter = element.get_Parameter("A4");
            if (parameter != null)
			{
                parameter.Set(StartLeftAng);
            }
            parameter = element.get_Parameter("A1");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A2");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("Beta");
            if (parameter != null)
			{
                double angel = (ParentFace.RaftersType == RafterTypeEnum.WithoutEndCut ? 0 : -slope);
                parameter.Set(angel);
            }
            parameter = element.get_Parameter("Alfa");
            if (parameter != null)
			{
                parameter.Set((double)0);
            }
            parameter = element.get_Parameter("oX_Str");
            if (parameter != null)
			{
                parameter.Set(StartOffset);
            }
            parameter = element.get_Parameter("oX_End");
            if (parameter != null)
			{
                parameter.Set(inter.EndOffset);
            }
            parameter = element.get_Parameter("c_cut");
            if (parameter != null)
			{
                double cut = (StartOffset == 0 && ParentFace.RaftersType == RafterTypeEnum.EndCut ? Cutting.Interface : 0);
                parameter.Set(cut);
            }
            
            parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (parameter != null)
			{
                parameter.Set(string.Format("{0}.{1} ", ShortLabel, idx));
            }

            parameter = element.get_Parameter(BuiltInParameter.SECTION_NAME);

            if (parameter != null && !parameter.IsReadOnly)
            {

                parameter.Set(0);

            }

        }
        /// <summary>
        /// Writes the topmost piece: it takes the rafter's end angles and slope as Alfa, while the
        /// start angles and Beta are 0, and its start offset comes from the piece.
        /// </summary>
        internal void SetEndIntervalParameters(Extension ext, Element element, 
            RafterInterval inter, double slope,
            bool proped, int idx)
		{
            Parameter parameter = element.get_Parameter("b");
            if (parameter != null)
			{
                _width = Width.Interface;
                parameter.Set(_width.Value);
            }
            parameter = element.get_Parameter("h");
            if (parameter != null)
			{
                _heigth = Height.Interface;
                parameter.Set(_heigth.Value);
            }
            parameter = element.get_Parameter("A3");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A4");
            if (parameter != null)
			{
                parameter.Set(0);
            }
            parameter = element.get_Parameter("A1");
            if (parameter != null)
			{
                parameter.Set(EndRightAng);
            }
            parameter = element.get_Parameter("A2");
            if (parameter != null)
			{
                parameter.Set(EndLeftAng);
            }
            parameter = element.get_Parameter("Beta");
            if (parameter != null)
			{
                parameter.Set((double)0);
            }
            parameter = element.get_Parameter("Alfa");
            if (parameter != null)
			{
                parameter.Set(slope);
            }
            parameter = element.get_Parameter("oX_Str");
            if (parameter != null)
			{
                parameter.Set(inter.StartOffset);
            }
            parameter = element.get_Parameter("oX_End");
            if (parameter != null)
			{
                // A propped piece gets end offset 0; otherwise the rafter's own EndOffset is used.
                double endOffset = (proped ? 0 : EndOffset);
                parameter.Set(endOffset);
            }
            parameter = element.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
            if (parameter != null)
			{
                parameter.Set(string.Format("{0}.{1} ", ShortLabel, idx));
            }
            parameter = element.get_Parameter(BuiltInParameter.SECTION_NAME);

            if (parameter != null && !parameter.IsReadOnly)
            {

                parameter.Set(0);

            }
        }

        /// <summary>
        /// Takes the endpoints stored at creation as the old ones and reclassifies the rafter
        /// against its current geometry.
        /// </summary>
        internal void CompareState(CreationState state)
		{
            OldStart = new XYZ(state.Location.Start.X, state.Location.Start.Y, state.Location.Start.Z);
            OldEnd = new XYZ(state.Location.End.X, state.Location.End.Y, state.Location.End.Z);
            Check();
        }

        /// <summary>
        /// Deleted when current and old endpoints are all at the origin; Loaded when both ends
        /// match the old ones; otherwise Moved, flagged as an external change. The last condition
        /// is the exact complement of the second.
        /// </summary>
        private void Check()
		{
            var empty = new XYZ();
            if ((Start.IsSimilar(empty) && End.IsSimilar(empty)) &&
              (OldStart.IsSimilar(empty) && OldEnd.IsSimilar(empty)))
            {
                ElementState = ElementState.Deleted;
            }
            else if (Start.IsSimilar(OldStart) && End.IsSimilar(OldEnd))
            {
                ElementState = ElementState.Loaded;
            }
            else if (!Start.IsSimilar(OldStart) || !End.IsSimilar(OldEnd))
            {
                ElementState = ElementState.Moved;
                ExternalModyfication = true;
            }
        }

        private void SetEndPoints(XYZ endPoint0, XYZ endPoint1)
		{
            // The lower point becomes Start; with equal Z, endPoint1 becomes Start.
            if (endPoint0.Z < endPoint1.Z)
            {
                Start = endPoint0;
                End = endPoint1;
            }
            else
            {
                Start = endPoint1;
                End = endPoint0;
            }
            Direction = End - Start;
        }

        /// <summary>
        /// Sign of the Z component of the 2D cross product of the rafter direction and the offset
        /// to the point, seen from above. Start (0,0), End (1,0) and point (0,1) give 1·1 − 0·0 =
        /// 1, so the point is on the left; points on the line return false.
        /// </summary>
        internal bool IsPointOnLeft(XYZ point)
        {
            var f1 = (this.End - this.Start).SetZ(0);
            var f2 = (point - this.Start).SetZ(0);
            return f1.CrossProduct(f2).Z > 0;
        }

        /// <summary>
        /// Plan-view projection of the rafter as its two endpoints, Z dropped.
        /// </summary>
        List<System.Windows.Point> IExtractable.GetPoints()
        {
            return new List<System.Windows.Point>
            {
                new System.Windows.Point(Start.X, Start.Y),
                new System.Windows.Point(End.X, End.Y)
            };
        }



        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Captures the linked instance's integer id and drops the reference, so serializing
            // also detaches the rafter from its instance.
            if (instance != null)
            {
                Id = this.instance.Id.IntegerValue;
                instance = null;
            }
            info.AddValue("Id", Id);


            // Values are stored in base units. Openings, OldStart/OldEnd, ElementState and
            // ParentFace are not stored.
            info.AddValue("WidthBase", Width.Base);
            info.AddValue("HeightBase", Height.Base);

            info.AddValue("Start", new SerializableXYZ(Start));
            info.AddValue("End", new SerializableXYZ(End));
            info.AddValue("Direction", new SerializableXYZ(Direction));
            info.AddValue("CoreLocation", CoreLocation);

            info.AddValue("_cutting", _cutting.Base);
            info.AddValue("_nextBeam", _nextBeam.Base);
            info.AddValue("_prevBeam", _prevBeam.Base);

            info.AddValue("_dashList", _dashList, _dashList.GetType());

            info.AddValue("_intervalList", _intervalList, _intervalList.GetType());
            
            info.AddValue("EndLeftAng", EndLeftAng);
            info.AddValue("EndRightAng", EndRightAng);

            info.AddValue("StartLeftAng", StartLeftAng);
            info.AddValue("StartRightAng", StartRightAng);

            info.AddValue("StartOffset", StartOffset);
            info.AddValue("EndOffset", EndOffset);
            info.AddValue("RidgeSnapLocation", RidgeSnapLocation);
            info.AddValue("RidgeSnap", (int)RidgeSnap);
        }

        /// <summary>
        /// Reads back the keys written by GetObjectData. RidgeSnapLocation goes through its
        /// write-once setter, which takes the value because a fresh object holds 0.
        /// </summary>
        protected RafterPosition(SerializationInfo info, StreamingContext context)
            : this(-1)
        {
            Id = info.GetInt32("Id");

            Width.Base = info.GetDouble("WidthBase");
            Height.Base = info.GetDouble("HeightBase");

            var xyzType = typeof(SerializableXYZ);
            Start = (XYZ)(info.GetValue("Start", xyzType) as SerializableXYZ);
            End = (XYZ)(info.GetValue("End", xyzType) as SerializableXYZ);
            Direction = (XYZ)(info.GetValue("Direction", xyzType) as SerializableXYZ);
            CoreLocation = info.GetDouble("CoreLocation");

            _cutting.Base = info.GetDouble("_cutting");
            _nextBeam.Base = info.GetDouble("_nextBeam"); 
            _prevBeam.Base = info.GetDouble("_prevBeam");

            _dashList = info.GetValue("_dashList", typeof(List<double>)) as List<double>;
            _intervalList = info.GetValue("_intervalList", typeof(List<RafterInterval>)) as List<RafterInterval>;

            EndLeftAng = info.GetDouble("EndLeftAng");
            EndRightAng = info.GetDouble("EndRightAng");
            
            StartLeftAng = info.GetDouble("StartLeftAng");
            StartRightAng = info.GetDouble("StartRightAng");

            StartOffset = info.GetDouble("StartOffset");
            EndOffset = info.GetDouble("EndOffset");

            RidgeSnapLocation = info.GetDouble("RidgeSnapLocation");
            RidgeSnap = (RafterToRidgeSnap)info.GetInt32("RidgeSnap");
        }

        [OnDeserialized]
        internal void AfterDeserialization(StreamingContext context)
        {
            // Stays a Proposition unless the rafter or any of its intervals still has a Revit id,
            // in which case it counts as Created.
            ElementState = ElementState.Proposition;
            if (Id > -1)
            {
                ElementState = ElementState.Created;
                return;
            }
            if (Intervals != null)
            {
                if (Intervals.FirstOrDefault(x => { return x.Id > -1; }) != null)
                {
                    ElementState = ElementState.Created;
                }
            }
        } 



        /// <summary>
        /// Restores the parent link, which deserialization does not set.
        /// </summary>
        internal void SetParent(BeamSystemFace bsf)
        {
            this.ParentFace = bsf;
        }
        #region Inner Classes
        /// <summary>
        /// One piece of a rafter between openings or rafter ends; id stays -1 until it is linked to
        /// a Revit instance.
        /// </summary>
        [Serializable]
        internal class RafterInterval : ISerializable
        {
            internal FamilyInstance instance;
            protected int id = -1;

            internal XYZ Start {get;set;}
            internal XYZ End { get;set;}
            internal double StartOffset { get; set; }
            internal double EndOffset { get; set; }
            internal int Id { get { return id; } }
            internal double Length { get { return Start.DistanceToPoint(End); } }
                                                  
            internal RafterInterval() { }

            protected RafterInterval(SerializationInfo info, StreamingContext context)
            {
                id = info.GetInt32("Id");

                StartOffset = info.GetDouble("StartOffset");
                EndOffset = info.GetDouble("EndOffset");

                var xyzType = typeof(SerializableXYZ);
                Start = (XYZ)(info.GetValue("Start", xyzType) as SerializableXYZ);
                End = (XYZ)(info.GetValue("End", xyzType) as SerializableXYZ);
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // Unlike the rafter, the interval keeps its instance reference after copying the
                // id.
                if (instance != null)
                {
                    id = this.instance.Id.IntegerValue;

                }
                info.AddValue("Id", id);

                info.AddValue("StartOffset", StartOffset);
                info.AddValue("EndOffset", EndOffset);

                info.AddValue("Start", new SerializableXYZ(Start));
                info.AddValue("End", new SerializableXYZ(End));
            }
            /// <summary>
            /// Find a FamilyInstance of the corresponding Interval. If fails, does nothing.
            /// </summary>
            internal void SetFamilyInstance(Document doc)
            {
                // The lookup is attempted only when an id was stored.
                if (id > -1)
                instance = GetFamilyInstance(doc, Id);
            }
        }

        #endregion
        /// <summary>
        /// Chains to the private constructor, so the opening handler exists and Id is -1.
        /// </summary>
        internal RafterPosition() : this(-1) {}


    }
}

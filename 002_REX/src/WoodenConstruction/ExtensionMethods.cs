/*
 * Adds extension methods for the wooden construction code. They query the active Revit document
 * for families, views, levels and elements, find family symbols by name or position, compare
 * points and measure distances, and find neighbours in edge lists. Smaller helpers cover rafters,
 * text boxes and window frame beams. The document queries wrap the given Application in a new
 * UIApplication to reach the active document. Edge lists are treated as closed loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using System.Linq;
using REX.WoodenConstruction.Main.ConcreteElements;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Controls;
using Autodesk.Revit.DB.Structure;

namespace REX.WoodenConstruction
{
	public static class ExtensionMethods
	{			
		public static List<Family> GetFamilies(this Autodesk.Revit.ApplicationServices.Application app)
		{
			var activeDocument = new Autodesk.Revit.UI.UIApplication(app).ActiveUIDocument.Document;
			return new FilteredElementCollector(activeDocument).
				OfClass(typeof(Family)).Cast<Family>().ToList<Family>();
		}
		
		internal static Element GetElement(this Autodesk.Revit.ApplicationServices.Application app, int id)
		{
			var uiApp = new Autodesk.Revit.UI.UIApplication(app);
			if(app != null && uiApp.ActiveUIDocument.Document != null)
			{
				var eId = new ElementId(id);
				return uiApp.ActiveUIDocument.Document.GetElement(eId);
			}
			return null;
		}
		
		public static List<View> GetViews(this Autodesk.Revit.ApplicationServices.Application app)
		{
			ElementFilter viewFilter = new ElementClassFilter(typeof(View));
			var activeDocument = new Autodesk.Revit.UI.UIApplication(app).ActiveUIDocument.Document;
			List<View> listView = new FilteredElementCollector(activeDocument).
				WherePasses(viewFilter).ToElements().Cast<View>().
				ToList<View>();
			return listView;
		}
		
		/// <summary>
		/// Matches the name exactly and case-sensitively. Find returns the first hit or null.
		/// </summary>
		public static Family GetFamily(this Autodesk.Revit.ApplicationServices.Application app, string familyName)
		{
			List<Family> listFamily = GetFamilies(app);
			Predicate<Family> predicate = 
				delegate(Family familyItem) {
				      return familyItem.Name.Equals(familyName); 
				  };
			
			return listFamily.Find(predicate);
		}
		
		public static List<Level> GetLevels(this Autodesk.Revit.ApplicationServices.Application app)
		{
			ElementFilter levelFilter = new ElementClassFilter(typeof(Level));
			var activeDocument = new Autodesk.Revit.UI.UIApplication(app).ActiveUIDocument.Document;
			List<Level> listLevel = new FilteredElementCollector(activeDocument).
				WherePasses(levelFilter).ToElements().Cast<Level>().
				ToList<Level>();
			return listLevel;
		}
		
		/// <summary>
		/// Takes the symbol at position 0 of the family named by the enum's Describe text.
		/// Symbol(int) throws IndexOutOfRangeException if that family has no symbols, and the
		/// result is null if no family matches.
		/// </summary>
		public static FamilySymbol GetFamilySymbol(this Autodesk.Revit.ApplicationServices.Application app,
		                                           Enums.FamilyEnum familyEnum)
		{
			FamilySymbol symbol = null;
			Family family = app.GetFamily(familyEnum.Describe());
			if(family != null)
			{
				 symbol = family.Symbol(0);
			}
			return symbol;
		}
		
		/// <summary>
		/// Turns the length precision into a fixed-point format string by counting how many times
		/// it must be multiplied by 10 to reach 1. Example: 0.05 becomes 0.5 and then 5 at the
		/// second step, giving "F2". Any precision of 1 or more gives "F0", and one too small to
		/// reach 1 within eight steps gives "F9".
		/// </summary>
		public static string GetPrecision(this REX.Common.REXExtension ext)
		{
			double prec = ext.Units.UnitsBase.Precision(REX.Common.REXUnits.GetUnitName(REX.Common.REXUnits.EnumUnits.Dimensions_Length));
			int resultPrec = 9;
			if (prec < 1.0)
			{
				for (int i = 1; i < 9; i++)
				{
					prec *= 10.0;
					if (prec >= 1.0)
					{
						resultPrec = i;
						break;
					}
				}
			}
			else
			{
				resultPrec = 0;
			}
			return string.Format("F{0}", resultPrec);
		}
		
		public static FamilySymbol FirstSymbol(this Family family)
		{
			FamilySymbolSetIterator it = family.Symbols.ForwardIterator();			
			it.Reset();
			
			it.MoveNext();
				
			return it.Current as FamilySymbol;
		}
		
		/// <summary>
		/// Scans all symbols without stopping, so with duplicate names the last match is returned.
		/// Returns null if none match.
		/// </summary>
		public static FamilySymbol Symbol(this Family family, string symbolName)
		{
			FamilySymbol retSymb = null;
			foreach (FamilySymbol symbol in family.Symbols) {
				if(symbol.Name.Equals(symbolName))
				{
					retSymb = symbol;
				}
			}
			return retSymb;
		}
		
		/// <summary>
		/// Walks from whichever end is nearer. Example with 5 symbols: index 4 is above 5 / 2 = 2,
		/// so the reverse iterator moves 5 - 4 = 1 step to the last symbol. Index 2 is not above 2,
		/// so the forward iterator moves 3 steps. If a MoveNext fails, the walk stops and null is
		/// returned.
		/// </summary>
		public static FamilySymbol Symbol(this Family family, int index)
		{
			if (family.Symbols.Size <= index)
				throw new IndexOutOfRangeException();
			int tmpSize;
			FamilySymbolSetIterator it;
			if (index > family.Symbols.Size / 2) {
				it = family.Symbols.ReverseIterator();
				tmpSize = family.Symbols.Size - index;				
			}
			else {
				it = family.Symbols.ForwardIterator();
				tmpSize = index + 1;
			}
			it.Reset();
			
			bool flag = true;
			while(tmpSize-- != 0 && flag != false)
			{
				flag &= it.MoveNext();	
			}
				
			if (flag)
				return it.Current as FamilySymbol;
			else
				return null;
		}
		
		/// <summary>
		/// Picks the first length-type parameter whose group, read as an integer, equals the fixed
		/// value, instead of matching a parameter name. Returns null if none qualifies.
		/// </summary>
		public static Parameter GetFixedSpaceingParameter(this BeamSystem system)
		{
			foreach (var param in system.ParametersMap.Cast<Parameter>()) {
				if(param.Definition.ParameterType == ParameterType.Length && (int)param.Definition.ParameterGroup == -5000120)
				{
					return param;
				}
			}
			return null;
		}
		
		public static bool IsZeroOrNull(this XYZ instance)
		{
			return instance == null ||
				instance != null && instance.IsZeroLength();
		}
		
		/// <summary>
		/// Ignores Z by setting it to 0 on copies of both points, then compares them with the API's
		/// IsAlmostEqualTo tolerance.
		/// </summary>
		public static bool IsSimilarXY(this XYZ source, XYZ xyz)
		{
			var target = source.SetZ(0);
			var comparer = xyz.SetZ(0);
			
			return target.IsAlmostEqualTo(comparer);
		}
		
		/// <summary>
		/// True when the Euclidean distance is strictly below prec. The overload below fixes the
		/// tolerance at 0.00001.
		/// </summary>
		public static bool IsSimilar(this XYZ source, XYZ xyz, double prec)
		{
			double dx = source.X - xyz.X;
			double dy = source.Y - xyz.Y;
			double dz = source.Z - xyz.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz) < prec;
		}
		
		public static bool IsSimilar(this XYZ source, XYZ xyz)
		{
			double dx = source.X - xyz.X;
			double dy = source.Y - xyz.Y;
			double dz = source.Z - xyz.Z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz) < 0.00001;
		}
		
		/// <summary>
		/// Gives the scalar projection of the point onto the vector's direction. Dividing by the
		/// length means the vector need not have unit length. Example: point (3, 4, 0) on vector
		/// (0, 2, 0) gives 8 / 2 = 4.
		/// </summary>
		public static double CastPointOnVector(this XYZ point, XYZ vector)
		{
			return point.DotProduct(vector) / vector.GetLength();
		}
		
		//到另外一个XYZ的距离
		public static double DistanceToPoint(this XYZ start, XYZ end)
		{
			double distance = 0;
			double delta;

			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				delta = Math.Abs(end[i] - start[i]);
				delta *= delta;
				distance += delta;
			}

			return Math.Sqrt(distance);
		}
		
		//克隆一个XYZ点
		public static XYZ Clone(this XYZ start)
		{
			return new XYZ(start.X, start.Y, start.Z);
		}
		
		//更换XYZ的Z点坐标
		public static XYZ SetZ(this XYZ start, double Z)
		{
			return new XYZ(start.X, start.Y, Z);
		}
		
		//计算点之间的距离
		public static double Distance(this System.Drawing.Point thisPoint, System.Drawing.Point point)
		{
			return Math.Sqrt((thisPoint.X - point.X) * (thisPoint.X - point.X) + (thisPoint.Y - point.Y) * (thisPoint.Y - point.Y));
		}
		
		public static EdgePosition FindEdge(this List<EdgePosition> list, XYZ point)
		{
			//1 Find item
			Predicate<EdgePosition> predicateFindEdge = delegate(EdgePosition item)
	       	{
				return item.IsOnEdge(point);
	       	};
			return list.Find(predicateFindEdge);
		}
		
		/// <summary>
		/// Finds the edge with List.IndexOf, falling back to the first item for which IsDuplicated
		/// holds. It then steps back one position with wrap-around, so in a list of four the edge
		/// at index 0 yields the one at index 3. Returns null if neither search finds the edge.
		/// </summary>
		public static EdgePosition GetEdgeBefore(this List<EdgePosition> list, EdgePosition edge)
		{
			int index = list.IndexOf(edge);
			if(index == -1)
			{
				foreach (var item in list) {
					if(item.IsDuplicated(edge))
					{
						index = list.IndexOf(item);
						break;
					}
				}
			}
			if(index != -1)
			{
				index--;
				if(index >= 0)
				{
					return list[index];
				}
				else
				{
					return list[list.Count - 1];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Mirrors GetEdgeBefore but steps forward, so the last edge yields the first.
		/// </summary>
		public static EdgePosition GetEdgeAfrer(this List<EdgePosition> list, EdgePosition edge)
		{
			int index = list.IndexOf(edge);
			if(index == -1)
			{
				foreach (var item in list) {
					if(item.IsDuplicated(edge))
					{
						index = list.IndexOf(item);
						break;
					}
				}
			}
			if(index != -1)
			{
				index++;
				if(index < list.Count)
				{
					return list[index];
				}
				else
				{
					return list[0];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Uses only the first edge loop of the face and keeps its edge order.
		/// </summary>
		public static List<EdgePosition> GetEdges(this Face face)
		{
			var result = new List<EdgePosition>();
			var edges = face.EdgeLoops[0];
			foreach (Edge item in edges) {
				result.Add(new EdgePosition(item));
			}
			return result;
		}
		
		/// <summary>
		/// Compares each grider's BasePosition with the previous one using !=. An empty or one-item
		/// list counts as common.
		/// </summary>
		internal static bool IsCommonPosition(this List<Grider> griders)
		{
			bool isCommonPosition = true;
			for (int i = 0; i < griders.Count; i++)
			{
				if(i > 0)
				{
					if (griders[i - 1].BasePosition != griders[i].BasePosition)
					{
						isCommonPosition = false;
						break;
					}
				}
			}
			return isCommonPosition;
		}
		
		internal static void SetMaxSnap(this RafterPosition position, double location)
		{
			if(position != null)
			{
				position.RidgeSnap = Enums.RafterToRidgeSnap.Max;
				position.RidgeSnapLocation = location;
			}
		}
		
		internal static void SetMinSnap(this RafterPosition position, double location)
		{
			if(position != null)
			{
				position.RidgeSnap = Enums.RafterToRidgeSnap.Min;
				position.RidgeSnapLocation = location;
			}
		}
		
		/// <summary>
		/// Returns null for empty text, or for text that double.TryParse rejects under the current
		/// culture.
		/// </summary>
		internal static double? GetValue(this NumericTextBox textBox)
		{
			double value = -1;
			if(!string.IsNullOrEmpty(textBox.Text) && double.TryParse(textBox.Text, out value))
			{
				return value;
			}
			return null;
		}
		
		internal static void Clear(this WindowFrameBeam frame)
		{
			if(frame != null)
			{
				frame.ClearInstance();
			}
			frame = null;
		}
		
		/// <summary>
		/// Keeps the list free of duplicates, and ignores a missing frame or one whose Id is
		/// negative.
		/// </summary>
		internal static void InsertId(this WindowFrameBeam frame, List<int> listId)
		{
			if(frame != null && frame.Id > -1 && !listId.Contains(frame.Id))
			{
				listId.Add(frame.Id);
			}
		}
	}
}

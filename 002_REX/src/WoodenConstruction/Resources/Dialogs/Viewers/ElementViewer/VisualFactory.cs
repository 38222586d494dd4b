using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Autodesk.Revit.DB.Structure;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using View = Autodesk.Revit.DB.View;
using REX.WoodenConstruction.Main.ExtensionImplementation.Interfaces;
using System.Collections.Generic;
using System;
using System.Windows.Input;
using System.Windows.Documents;

namespace REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer
{
    /// <summary>
    /// Класс, отвечающий за создание графических объектов предпросмотра из экземпляров бизнес-элементов
    /// </summary>
    internal static class VisualFactory
    {
        /// <summary>
        /// Создать визуальный объект, представляющий лежень
        /// </summary>
        /// <param name="element">Целевой лежень</param>
        public static Shape GetCollarShape(Collar element, bool isInitial)
        {
            // The Tag lets a click on the line be traced back to the collar. Only a non-initial
            // shape gets RefreshStroke(true) at creation; initial shapes keep the plain grey
            // stroke set above.
            var shape = new Line();

            shape.X1 = element.VisualStart.X;
            shape.Y1 = element.VisualStart.Y;
            shape.X2 = element.VisualEnd.X;
            shape.Y2 = element.VisualEnd.Y;

            shape.Stroke = new SolidColorBrush(Color.FromRgb(180, 180, 180));
            shape.StrokeThickness = ViewerConfig.CollarLineWidth;

            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.Collar);

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            // Every clicked shape goes through the shared line_MouseDown handler, which raises the
            // selection event with the shape itself.
            shape.PreviewMouseDown += line_MouseDown;

            if (!isInitial)
            {
                shape.RefreshStroke(true);
            }

            return shape;
        }

        /// <summary>
        /// Создать визуальный объект, представляющий балку, поддерживающую лаги
        /// </summary>
        /// <param name="element">Целевая балка</param>
        public static Shape GetGriderShape(Grider element, bool isInitial)
        {
            var shape = new Line();

            shape.X1 = element.VisualStart.X;
            shape.Y1 = element.VisualStart.Y;
            shape.X2 = element.VisualEnd.X;
            shape.Y2 = element.VisualEnd.Y;

            shape.Stroke = new SolidColorBrush(Color.FromRgb(180, 180, 180));
            shape.StrokeThickness = ViewerConfig.GriderLineWidth;

            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.Grider);

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            shape.PreviewMouseDown += line_MouseDown;
            
            if (!isInitial)
            {
                shape.RefreshStroke(true);
            }

            return shape;
        }

        /// <summary>
        /// Создать визуальный объект, символизирующий переход обычной пары стропил в строительный лежень
        /// </summary>
        /// <param name="element">Целевая пара стропил</param>
        public static Shape GetCollarCandidateShape(RafterPair element, bool isInitial)
        {
            var shape = new Line();

            // A collar candidate has no start and end of its own. It runs from the left rafter's
            // start to the right rafter's start.
            shape.X1 = element.LeftRafter.VisualStart.X;
            shape.Y1 = element.LeftRafter.VisualStart.Y;
            shape.X2 = element.RightRafter.VisualStart.X;
            shape.Y2 = element.RightRafter.VisualStart.Y;

            // Royal blue sets candidates apart from the grey lines of real elements.
            shape.Stroke = System.Windows.Media.Brushes.RoyalBlue;
            shape.StrokeThickness = ViewerConfig.CollarLineWidth;

            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.CollarCandidate) { IsSelected = false };

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            shape.PreviewMouseDown += line_MouseDown;

            if (!isInitial)
            {
                shape.RefreshStroke(true);
            }

            return shape;
        }

        /// <summary>
        /// Процедура обработки события, вызываемого при нажатии левой кнопкой мыши на экземпляр фигуры
        /// из-за того, что создавать много обработчиков не получилось
        /// </summary>
        private static void line_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown fires for any button, so this checks the left button's state. A
            // right click while the left button is held still passes.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var shape = sender as Shape;
                Storehouse.Instance.Events.OnElementSelectionChanged(shape);
            }
        }

        /// <summary>
        /// Создать визуальный объект, представляющий стропило
        /// </summary>
        /// <param name="element">Целевое стропило</param>
        public static Shape GetRafterShape(RafterPosition element, bool isInitial)
        {
            var shape = new Line();

            shape.X1 = element.VisualStart.X;
            shape.Y1 = element.VisualStart.Y;
            shape.X2 = element.VisualEnd.X;
            shape.Y2 = element.VisualEnd.Y;

            shape.Stroke = new SolidColorBrush(Color.FromRgb(180, 180, 180));
            shape.StrokeThickness = ViewerConfig.RafterLineWidth;

            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.Rafter);

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            // Only rafters also report mouse down and up. Handlers on one event run in the order
            // they were added, so the selection event is raised before OnElementMouseDown.
            shape.PreviewMouseDown += line_MouseDown;
            shape.PreviewMouseDown += line_PreviewMouseDown;
            shape.PreviewMouseUp += line_PreviewMouseUp;
            if (!isInitial)
            {
                shape.RefreshStroke(true);
            }

            return shape;
        }

        /// <summary>
        /// Создать визуальный объект точки схода
        /// </summary>
        /// <param name="face">Целевая плоскость</param>
        public static Ellipse GetNaviPoint(BeamSystemFace face, double radius)
        {
            // Both Width and Height are set to radius, so the ellipse is radius units across. Its
            // Tag holds the face but no element type, and it has no click handler.
            Ellipse point = new Ellipse();

            point.Width = radius;
            point.Height = radius;

            point.Fill = System.Windows.Media.Brushes.Red;
            point.Tag = new BusinessElementAndType() { Element = face };
            point.RefreshStroke(true);

            return point;
        }

        /// <summary>
        /// Создать визуальный объект точки схода
        /// </summary>
        /// <param name="face">Целевая плоскость</param>
        public static Ellipse GetCharacteristicPoint(BeamSystemFace face)
        {
            Ellipse point = new Ellipse();

            // This point has a fixed size of 0.7, no Tag and no click handler, so it cannot be
            // selected.
            point.Width = 0.7;
            point.Height = 0.7;

            point.Fill = System.Windows.Media.Brushes.Green;
            point.RefreshStroke(true);

            return point;
        }

        /// <summary>
        /// ChangedButton is tested here, not LeftButton. On mouse up the left button is already
        /// released, so its state would read Released.
        /// </summary>
        private static void line_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var shape = sender as Shape;
                Storehouse.Instance.Events.OnElementMouseUp(shape);
            }
        }

        private static void line_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var shape = sender as Shape;
                Storehouse.Instance.Events.OnElementMouseDown(shape);
            }
        }

        /// <summary>
        /// Hips, valleys and ridges take no isInitial flag and never get RefreshStroke at creation.
        /// </summary>
        public static Shape GetHipValleyShape(HipValley element)
        {
            var shape = new Line();

            shape.X1 = element.VisualStart.X;
            shape.Y1 = element.VisualStart.Y;
            shape.X2 = element.VisualEnd.X;
            shape.Y2 = element.VisualEnd.Y;

            shape.Stroke = new SolidColorBrush(Color.FromRgb(180, 180, 180));
            shape.StrokeThickness = ViewerConfig.HipValleyLineWidth;

            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.HipValley);

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            shape.PreviewMouseDown += line_MouseDown;
            return shape;
        }

        /// <summary>
        /// Built the same way as a hip or valley: grey line, Tag, shared click handler.
        /// </summary>
        public static Shape GetRidgeShape(Ridge element)
        {
            var shape = new Line();

            shape.X1 = element.VisualStart.X;
            shape.Y1 = element.VisualStart.Y;
            shape.X2 = element.VisualEnd.X;
            shape.Y2 = element.VisualEnd.Y;

            shape.Stroke = new SolidColorBrush(Color.FromRgb(180, 180, 180));
            shape.StrokeThickness = ViewerConfig.RidgeLineWidth;
          
            //ссылка на бизнес-элемент, из которого сгенерировали визуальный предпросмотр
            //эта ссылка сохраняется на случай, если мы будем открывать форму редактирования
            //при выборе конкретного элемента на видимом предпросмотре (например, для Grider - балки, поддерживающей лаги)
            shape.Tag = new BusinessElementAndType(element, Main.ExtensionImplementation.BusinessElementType.Ridge);

            //заносим в список тех, кто отображается на данной странице
            element.Visual.Add(shape);
            shape.PreviewMouseDown += line_MouseDown;
            return shape;
        }

        /// <summary>
        /// parent.Tag must be a BusinessElementAndType, otherwise reading ShortLabel throws.
        /// </summary>
        public static TextBlock GetLabel(Line parent)
        {
            var textBlock = new TextBlock();
            textBlock.Text = (parent.Tag as BusinessElementAndType).Element.ShortLabel;
                
            // Sizing and placement wait until Loaded, when the text block is part of the visual
            // tree. The Tag carries the parent line for that step.
            textBlock.Loaded += tb_Loaded;
            textBlock.Tag = parent;

            // The rotation is child 0 and starts at zero. ScaleTransform(-1, 1) mirrors the text
            // horizontally.
            textBlock.RenderTransform = new TransformGroup();
            (textBlock.RenderTransform as TransformGroup).Children.Add(new RotateTransform());
            (textBlock.RenderTransform as TransformGroup).Children.Add(new ScaleTransform(-1, 1));

            textBlock.FontSize = ViewerConfig.LabelFontSize;
            return textBlock;
        }

        private static void tb_Loaded(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBlock;
            var parent = tb.Tag as Line;
            tb.RefreshSize();
            tb.RefreshLabelPosition(parent);
        }

        /// <summary>
        /// Создать визуальный объект, представляющий плоскость
        /// </summary>
        /// <param name="element">Целевая плоскость</param>
        public static Polygon GetFace(BeamSystemFace element, BusinessElementType type)
        {
            //тут немного - заполключаем в полигон, который представляют из себя точки контура
            var polygon = new Polygon();

            // With no EdgeLoop the polygon comes back empty: no points, fill, Tag or handler, and
            // it is not added to Visual.
            IExtractable exEdgeLoop = element.EdgeLoop;
            if (exEdgeLoop != null)
            {
                foreach (Point p in exEdgeLoop.GetPoints())
                {
                    polygon.Points.Add(p);
                }
                
                // The beam direction is flattened onto the XY plane and normalized to give the
                // gradient direction.
                Autodesk.Revit.DB.XYZ gradient = new Autodesk.Revit.DB.XYZ(element.BeamsDirection.X, element.BeamsDirection.Y, 0).Normalize();
                var linearGradientBrush = new System.Windows.Media.LinearGradientBrush();
                // The colour goes from dark at the start to light at the end, so the face shading
                // brightens along the beam direction.
                linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(134, 142, 157), 0.0));
                linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(203, 208, 215), 1.0));
                // Brush points are relative to the polygon's bounding box (0 to 1). The start sits
                // at the corner the direction points away from, so the end stays inside the box.
                // For example, a direction of (-0.6, 0.8) gives start (1, 0) and end (0.4, 0.8).
                if (gradient.X >= 0 && gradient.Y >= 0)
                {
                    linearGradientBrush.StartPoint = new Point(0, 0);
                    linearGradientBrush.EndPoint = new Point(gradient.X, gradient.Y);
                }
                else if (gradient.X < 0 && gradient.Y >= 0)
                {
                    linearGradientBrush.StartPoint = new Point(1, 0);
                    linearGradientBrush.EndPoint = new Point(gradient.X+1, gradient.Y);
                }
                else if (gradient.X < 0 && gradient.Y < 0)
                {
                    linearGradientBrush.StartPoint = new Point(1, 1);
                    linearGradientBrush.EndPoint = new Point(gradient.X + 1, 1 + gradient.Y);
                }
                else if (gradient.X >= 0 && gradient.Y < 0)
                {
                    linearGradientBrush.StartPoint = new Point(0, 1);
                    linearGradientBrush.EndPoint = new Point(gradient.X, 1 + gradient.Y);
                }

                polygon.Fill = linearGradientBrush;
                polygon.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromRgb(127, 127, 127));
                polygon.StrokeLineJoin = PenLineJoin.Round;
                // The element type comes from the caller, so one face class can be tagged under
                // different types.
                polygon.Tag = new BusinessElementAndType(element, type);
                element.Visual.Add(polygon);
                polygon.PreviewMouseDown += line_MouseDown;
            }
            return polygon;
        }

        /// <summary>
        /// Создать визуальные объекты, представляющие проемы плоскости
        /// </summary>
        /// <param name="element">Целевая плоскость</param>
        public static List<Polygon> GetOpening(BeamSystemFace element, BusinessElementType type)
        {
            var listShapes = new List<Polygon>();
            // Unlike GetFace, this requires EdgeLoop to be non-null.
            for (int i = 0; i < element.EdgeLoop.Openings.Count; i++)
            {
                IExtractable exOpening = element.EdgeLoop.Openings[i];
                // Null openings are skipped, so list positions may not match the Openings indices.
                if (exOpening != null)
                {
                    var polygon = new Polygon();
                    // ZIndex -1 draws openings below shapes in the same panel that keep the
                    // default ZIndex of 0.
                    Panel.SetZIndex(polygon, -1);
                    listShapes.Add(polygon);//визуальное представление
                    // Non-selectable openings are still drawn and tagged, but clicks on them are
                    // not reported.
                    if (element.EdgeLoop.Openings[i].Selectable)
                    {
                        polygon.PreviewMouseDown += line_MouseDown;
                    }

                    foreach (Point p in exOpening.GetPoints())
                    {
                        polygon.Points.Add(p);
                    }

                    polygon.Fill = System.Windows.Media.Brushes.White;
                    polygon.Stroke = System.Windows.Media.Brushes.Black;
                    element.EdgeLoop.Openings[i].Visual.Add(polygon);
                    polygon.Tag = new BusinessElementAndType(element.EdgeLoop.Openings[i], type);
                }
            }

            return listShapes;
        }
    }
}

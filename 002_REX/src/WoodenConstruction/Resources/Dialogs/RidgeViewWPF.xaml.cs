/*
 * A settings panel for ridge elements. It hosts a viewer of the extension's ridges, mirrors the
 * global element-selection event into a local single-item selection, and lets the user edit the
 * width, height, ridge type and H1/H2 values of the selected ridges. Control runs from
 * Storehouse's selection event into SelectedElements, whose CollectionChanged handler restyles
 * shapes and refills the text boxes and type combo; edits in those controls write back to every
 * selected Ridge and, for width and height, into the DefaultValuesManager ridge defaults. The
 * constructor subscribes the handlers, UserControl_Loaded inserts the viewer into the panel, and
 * Dispose unsubscribes and releases everything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using REX.WoodenConstruction.Main;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
using REX.WoodenConstruction.Resources.Persisters;
using EventArgs = REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments.EventArgs<System.Windows.Shapes.Shape>;
using Viewer = REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer.Viewer;

namespace REX.WoodenConstruction.Resources.Dialogs {
    /// <summary>
    /// Interaction logic for RidgeViewWPF.xaml
    /// </summary>
    public partial class RidgeViewWPF : UserControl, IWPFControl {

        /// <summary>
        /// отображаемое расширение
        /// </summary>
        private Extension underlyingExtension;
        /// <summary>
        /// содержит отображаемые элементы
        /// </summary>
        private Viewer viewer;
        /// <summary>
        /// выделенные пользователм элементы
        /// </summary>
        private ObservableCollection<Element> SelectedElements { get; set; }
        /// <summary>
        /// Привязка делегата обработки события изменения выделенных элементов
        /// </summary>
        private EventHandler<EventArgs> elementSelectionChange;
        /// <summary>
        /// привязка делегата обработки события изменения содержимого
        /// списка выбранных элементов
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChanged;
        /// <summary>
        /// Метод отвечает за возможность управлять схемой с клавиатурой
        /// </summary>
        public bool Activate { get; set; }
        /// <summary>
        /// отображаемая схема
        /// </summary>
        public Viewer View {
            // Returns null once Dispose has run.
            get { return viewer; }
        }

        #region Конструкторы
        /// <summary>
        /// The order matters: SelectedElements must exist before InitializeEventHandlers subscribes
        /// to its CollectionChanged, and the viewer is created here but only added to panelViewer
        /// on Loaded.
        /// </summary>
        internal RidgeViewWPF(Extension ext) {
            InitializeComponent();

            SelectedElements = new ObservableCollection<Element>();
            underlyingExtension = ext;

            // The viewer is bound to BusinessElementType.Ridge, the same type passed along with
            // forwarded key and wheel events, so it shows and reacts only for ridges.
            viewer = new Viewer(
                    underlyingExtension,
                    BusinessElementType.Ridge
            );
            // The width is a fixed figure, while the height follows panelViewer.Height as set by
            // the markup.
            viewer.Width = 850 - 48;
            viewer.BorderBrush = Brushes.Black;
            viewer.BorderThickness = new Thickness(1);
            viewer.Height = panelViewer.Height;

            InitializeEventHandlers();

            // This replaces the "F3" field initializer, because field initializers run before the
            // constructor body. From here on, the extension's precision format decides how text
            // boxes show values.
            prec = underlyingExtension.GetPrecision();
            // The nominal size list depends on whether the extension uses metric length units. The
            // handler is attached after ItemsSource is set.
            cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
            cbNormalizedValue.SelectionChanged += cbNormalizedValue_SelectionChanged;

            // The same dimension symbol labels all four dimension inputs.
            string units = ext.GetDimensionSymbol();
            textBlock5.Text = units;
            textBlock6.Text = units;
            tbH1Unit.Text = units;
            tbH2Unit.Text = units;
        }

        #endregion

        private void cbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking a nominal size copies its interface width and height, converted to display
            // units and rounded to 3 decimals, into the width and height boxes.
            var cb = sender as ComboBox;
            if (cb != null)
            {
                var nomSize = cb.SelectedItem as NominalSizeItem;
                if (nomSize != null)
                {
                    // The flag is raised only around these two writes. It tells the width and
                    // height text handlers that the change came from this combo, so they keep the
                    // combo's selection instead of resetting it to null.
                    _isNormUpdated = true;
                    numericWidth.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(nomSize.InterfaceWidth), 3).ToString();
                    numericHeight.Text = Math.Round(RexValue.ConvertLengthInterfaceToDisplayValue(nomSize.InterfaceHeight), 3).ToString();
                    _isNormUpdated = false;
                }
            }
        }

        /// <summary>
        /// Освобождает ресурсы панели
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached first, while SelectedElements is still non-null. This also
            // stops the Storehouse singleton from keeping a reference to this panel through its
            // event.
            DisposeEventHandlers();
            underlyingExtension = null;
            // The viewer is in the panel only if Loaded ran, so removal is conditional.
            if (panelViewer.Children.Contains(viewer))
                panelViewer.Children.Remove(viewer);
            viewer.Dispose();
            viewer = null;
            // Because the CollectionChanged handler is already detached, clearing here does not
            // restyle shapes or touch the text boxes.
            SelectedElements.Clear();
            SelectedElements = null;
            canvasMain.Children.Clear();
        }

        #region обработчики событий
        //метод, обрабатывающий изменения в коллекции выбранных элементов
        void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //в случае добавления элемента происходит отрисовка его, как выбранного
            if (e.Action == NotifyCollectionChangedAction.Add)
                foreach (Element item in e.NewItems)
                    RefreshShapeSelection(item, true);

            //в случае удаления элемента происходит отрисовка его, как обычного
            if (e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
                if (e.OldItems != null)
                    foreach (Element item in e.OldItems)
                        RefreshShapeSelection(item, false);

            // Both refreshes run on every change, including after the last item is removed, so the
            // fields and combo always reflect the current selection.
            RefreshTextBoxes();//обновление содержимого текстовых полей
            RefreshRidgeCombo();//обновление значения выпадающего списка
        }

        /// <summary>
        /// Осуществляет отрисовку фигуры в случае её выделения или снятия выделения
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isSelected">может быть true - выбран или false - не выбран</param>
        private void RefreshShapeSelection(Element item, bool isSelected)
        {
            //определяем фигуру для переданного элемента
            Shape shape = item.Visual
                    .Where(vis => (vis.Tag as BusinessElementAndType).Element == item)
                    .FirstOrDefault();
            // The shape is taken from the element's own visuals by matching the Tag's element back
            // to the item. Only its selection flag and stroke change.
            if (shape != null && shape.Tag is BusinessElementAndType)
            {
                //обновляем статус фигуры
                (shape.Tag as BusinessElementAndType).IsSelected = isSelected;
                //перерисовываем фигуру
                shape.RefreshStroke(true);
            }
        }

        /// <summary>
        /// обновляет значение выпадающего списка
        /// </summary>
        private void RefreshRidgeCombo() {
            // With an empty selection the combo keeps whatever index it last had.
            if (SelectedElements.Count > 0) {
                // The combo shows a type only when every selected ridge shares the first ridge's
                // type; a mixed selection shows -1 (nothing). Setting SelectedIndex raises
                // comboRidgeType_SelectionChanged, which writes the same type back and updates
                // which inputs are enabled.
                if (SelectedElements.Where(element => (element as Ridge).RidgeType == (SelectedElements[0] as Ridge).RidgeType).Count() == SelectedElements.Count)
                    switch ((SelectedElements[0] as Ridge).RidgeType) {
                        // The index mapping is Propping=0, Rectangular=1, BuildIn=2, Without=3. It
                        // must match the switch in comboRidgeType_SelectionChanged.
                        case Enums.RidgeTypeEnum.BuildIn: {
                            comboRidgeType.SelectedIndex = 2;
                            break;
                        }
                        case Enums.RidgeTypeEnum.Propping: {
                            comboRidgeType.SelectedIndex = 0;
                            break;
                        }
                        case Enums.RidgeTypeEnum.Without: {
                            comboRidgeType.SelectedIndex = 3;
                            break;
                        }
                        case Enums.RidgeTypeEnum.Rectangular: {
                            comboRidgeType.SelectedIndex = 1;
                            break;
                        }
                        default: break;
                    }
                else
                    comboRidgeType.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// обновляет содержимое текстовых полей
        /// </summary>
        private void RefreshTextBoxes()
        {
            //если имеются выбранные элементы
            if (SelectedElements.Count > 0)
            {
                //если высота первого элемента совпадает со всеми остальными,
                //то высоты элементов равны и нужно вывести её значение
                double height = SelectedElements[0].Height.Display;
                // Values are compared with exact equality on Display. For example, heights 0.2 and
                // 0.25 leave the box blank, while two ridges at 0.2 show "0.200" under the "F3"
                // format.
                if (SelectedElements.Where(el => el.Height.Display == height).Count()
                        == SelectedElements.Count)
                    numericHeight.Text = height.ToString(prec);
                else//иначе выводим пустую строку
                    numericHeight.Text = string.Empty;
                //если ширина первого элемента совпадает со всеми остальными,
                //то ширины элементов равны и нужно вывести её значение
                double width = SelectedElements[0].Width.Display;
                if (SelectedElements.Where(el => el.Width.Display == width).Count()
                        == SelectedElements.Count)
                    numericWidth.Text = width.ToString(prec);
                else//иначе выводим пустую строку
                    numericWidth.Text = string.Empty;

                // The cast to Ridge relies on IsElementAllowedForSelection letting only Ridge
                // elements into SelectedElements.
                double h1 = (SelectedElements[0] as Ridge).H1Display;
                if (SelectedElements.Cast<Ridge>().Where(el => el.H1Display == h1).Count()
                        == SelectedElements.Count)
                    numericH1.Text = h1.ToString(prec);
                else
                    numericH1.Text = string.Empty;

                double h2 = (SelectedElements[0] as Ridge).H2Display;
                if (SelectedElements.Cast<Ridge>().Where(el => el.H2Display == h2).Count()
                        == SelectedElements.Count)
                    numericH2.Text = h2.ToString(prec);
                else
                    numericH2.Text = string.Empty;
            }
            else//если элементы не выбраны, то все текстовые поля обнуляются
            {
                // Blanking the height box writes nothing back, because numericHeight_TextChanged
                // skips empty text.
                numericHeight.Text = string.Empty;
                numericWidth.Text = string.Empty;
                numericH1.Text = string.Empty;
                numericH2.Text = string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// проверка на возможность выделения элемента
        /// что - то типа фильтра
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        private bool IsElementAllowedForSelection(Element elem)
        {
            // This is the only filter on what Events_ElementSelectionChanged may put into
            // SelectedElements, and the Ridge casts throughout this class depend on it.
            return elem is Ridge;
        }
        #region обработчики событий визуальных элементов
        /// <summary>
        /// вполняется при загрузке окна настроек
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The viewer joins the visual tree only here, so it is not shown until the control
            // loads.
            panelViewer.Children.Add(viewer);
            numericWidth.Focus();
        }
        #endregion


        #region Private Fields

        /// <summary>
        /// This is true only while cbNormalizedValue_SelectionChanged is writing the width and
        /// height boxes.
        /// </summary>
        private bool _isNormUpdated;

        #endregion

        #region методы
        /// <summary>
        /// Инициализация обработчиков событий
        /// </summary>
        private void InitializeEventHandlers()
        {
            //привязка обработчика события изменения коллекции выбранных элементов
            collectionChanged = new NotifyCollectionChangedEventHandler(SelectedElements_CollectionChanged);
            //привязка обработчика события изменения выбранного элемента
            elementSelectionChange = new EventHandler<EventArgs>(Events_ElementSelectionChanged);
            // The delegates are kept in fields so DisposeEventHandlers can remove exactly the same
            // instances.
            SelectedElements.CollectionChanged += collectionChanged;
            // The subscription is on a process-wide singleton, so it stays alive until
            // DisposeEventHandlers removes it.
            Storehouse.Instance.Events.ElementSelectionChanged += elementSelectionChange;
        }
        /// <summary>
        /// Выполняет Dispose обработчиков событий
        /// </summary>
        private void DisposeEventHandlers()
        {
            //отвязка обработчиков событий
            SelectedElements.CollectionChanged -= collectionChanged;
            Storehouse.Instance.Events.ElementSelectionChanged -= elementSelectionChange;
            //присваивание ноля для чистки оперативной памяти
            collectionChanged = null;
            // After this, the panel no longer reacts to selections made in any viewer.
            elementSelectionChange = null;
        }
        /// <summary>
        /// Выполняет установку фокуса на первом текстовом поле при открытии окна настроек
        /// </summary>
        public void SetInitialFocus()
        {
            numericWidth.Focus();
        }

        /// <summary>
        /// Метод вызывается при окончании выбора фигуры в схеме
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_ElementSelectionChanged(object sender, EventArgs e)
        {
            // The selection event is shared by all viewers, so only selections made in this
            // panel's own viewer are taken.
            if (Storehouse.Instance.CurrentViewer == viewer)
                if (IsElementAllowedForSelection((e.Value.Tag as BusinessElementAndType).Element))
                {
                    // The items are removed one at a time rather than with Clear. Clear raises a
                    // Reset with no OldItems, so the handler would not unmark the previously
                    // selected shapes; each RemoveAt raises Remove with the old item, which
                    // redraws it as unselected. The result is a single-item selection.
                    while (SelectedElements.Count > 0)
                        SelectedElements.RemoveAt(0);
                    SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
                }
        }

        /// <summary>
        /// Выполняется при прокрутке
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// Выполняется при нажатии кнопки на клавиатуре
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are forwarded with the Ridge element type so Storehouse can route them to the
            // ridge scheme.
            Storehouse.Instance.Events.OnKeyDown(BusinessElementType.Ridge, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
        }

        /// <summary>
        /// Выполняется при укручивании колёсика мыши
        /// </summary>
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is forwarded together with this panel's viewer.
            Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.Ridge, e.MouseDevice, e.Timestamp, e.Delta, viewer);
        }

        /// <summary>
        /// Выполняется при запросе на отображение элемента
        /// </summary>
        private void UserControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
        }
        /// <summary>
        /// Выполняется при получении фокуса
        /// </summary>
        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Выполняется при изменении видимости
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void comboRidgeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the control,
            // before SelectedElements exists, and again after Dispose has nulled it. The null
            // check covers both. Index -1, from a mixed selection, changes no ridge.
            if (SelectedElements != null && SelectedElements.Count > 0 && comboRidgeType.SelectedIndex != -1) {
                var type = Enums.RidgeTypeEnum.BuildIn;
                switch (comboRidgeType.SelectedIndex) {
                    case 2: {
                        type = Enums.RidgeTypeEnum.BuildIn;
                        // The pictures are relative pack URIs into the WoodenConstruction
                        // assembly's Resources folder, one per ridge type.
                        image1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/ridger_1.png", UriKind.Relative));
                        break;
                    }
                    case 0: {
                        type = Enums.RidgeTypeEnum.Propping;
                        image1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/ridge_2.png", UriKind.Relative));
                        break;
                    }
                    case 3: {
                        type = Enums.RidgeTypeEnum.Without;
                        image1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/ridge_3.png", UriKind.Relative));
                        break;
                    }
                    case 1: {
                        type = Enums.RidgeTypeEnum.Rectangular;
                        image1.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/WoodenConstruction;component/Resources/ridge_4.png", UriKind.Relative));
                        break;
                    }
                    default: break;
                }
                // The chosen type is written to every selected ridge. When RefreshRidgeCombo
                // triggered this handler, the value equals what the ridges already have.
                SelectedElements.Cast<Ridge>().ToList().ForEach(ridge => ridge.RidgeType = type);

            }
            // The null checks guard against calls made during InitializeComponent, before these
            // named controls exist.
            if (numericH2 != null && numericH1 != null && tbH1Value != null && tbH2Value != null) {
                // Without (index 3) disables width and height. Only Propping (index 0) enables
                // H1/H2 and shows the offset labels. Index -1 leaves width and height enabled and
                // H1/H2 disabled.
                numericHeight.IsEnabled = comboRidgeType.SelectedIndex != 3;
                numericWidth.IsEnabled = comboRidgeType.SelectedIndex != 3;
                numericH2.IsEnabled = comboRidgeType.SelectedIndex == 0;
                numericH1.IsEnabled = comboRidgeType.SelectedIndex == 0;
                tbH1Value.Visibility = comboRidgeType.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
                tbH2Value.Visibility = comboRidgeType.SelectedIndex == 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void SetFocusBackToWPF() {
            // Moves keyboard focus to tbFocus, an element of this control.
            tbFocus.Focus();
        }

        private string prec = "F3";
        private void numericHeight_TextChanged(object sender, TextChangedEventArgs e) {
            if (numericHeight.Text != "") {
                // The empty string is skipped, so a blanked box writes nothing. double.TryParse uses
                // the current culture, and any other text that is not a number is ignored.
                double height;
                if (!double.TryParse(numericHeight.Text, out height))
                    return;
                // The parsed display height goes to every selected element. The default stores the
                // first element's Base value, and with no selection the default is left unchanged.
                SelectedElements.ToList().ForEach(element => element.Height.Display = height);
                if (SelectedElements.Count > 0)
                    DefaultValuesManager.Instance.RidgeTab.Height = SelectedElements[0].Height.Base;

                // A manual edit clears the nominal-size choice, because the box may no longer
                // match a catalogue size. Writes made by the combo itself keep it.
                if (!_isNormUpdated)
                    cbNormalizedValue.SelectedValue = null;
            }
        }

        private void numericWidth_TextChanged(object sender, TextChangedEventArgs e) {
            // Only a positive parsed width is applied. Zero, negative or unparsable text changes
            // nothing, unlike H1 and H2, which accept zero.
            var w = numericWidth.GetValue();
            if (w != null && w.Value > 0) {
                UpdateWidth(w.Value);
                if (SelectedElements.Count > 0)
                    DefaultValuesManager.Instance.RidgeTab.Width = SelectedElements[0].Width.Base;
                if (!_isNormUpdated)
                    cbNormalizedValue.SelectedValue = null;
            }
        }

        private void UpdateWidth(double width) {
            // The offset labels are recalculated only when both H1 and H2 parse to values of zero
            // or more. Otherwise only the width is set.
            var H2 = numericH2.GetValue();
            var H1 = numericH1.GetValue();
            bool check = H2 != null && H2 >= 0 && H1 != null && H1 >= 0;
            foreach (Ridge ridge in SelectedElements.Cast<Ridge>()) {
                ridge.Width.Display = width;
                if (check) {
                    // Each slant length is the face height divided by the sine of that face's
                    // slope, in radians as Math.Sin takes them. The labels are redrawn for each
                    // ridge in turn, so with several ridges selected they show the last one's
                    // values.
                    var rightSlantLength = H2.Value / Math.Sin(ridge.RightFaceSlope);
                    var leftSlantLength = H1.Value / Math.Sin(ridge.LeftFaceSlope);
                    RefreshOffsetLabels(leftSlantLength - rightSlantLength, width);
                }
            }
        }

        private void comboRafter_SelectionChanged(object sender, SelectionChangedEventArgs e) {

        }

        private void comboEndHV_SelectionChanged(object sender, SelectionChangedEventArgs e) {

        }

        private void comboStartHV_SelectionChanged(object sender, SelectionChangedEventArgs e) {

        }

        private void groupBox3_MouseEnter(object sender, MouseEventArgs e) {
            // The viewer's MouseWheelHijacked flag is set while the pointer is over this group box
            // and cleared when it leaves. The same pair follows for the other group boxes.
            viewer.MouseWheelHijacked = true;
        }

        private void groupBox3_MouseLeave(object sender, MouseEventArgs e) {
            viewer.MouseWheelHijacked = false;
        }

        private void groupBox4_MouseEnter(object sender, MouseEventArgs e) {
            viewer.MouseWheelHijacked = true;
        }

        private void groupBox4_MouseLeave(object sender, MouseEventArgs e) {
            viewer.MouseWheelHijacked = false;
        }

        private void groupBox1_MouseEnter(object sender, MouseEventArgs e) {
            viewer.MouseWheelHijacked = true;
        }

        private void groupBox1_MouseLeave(object sender, MouseEventArgs e) {
            viewer.MouseWheelHijacked = false;
        }

        private void numericH1_TextChanged(object sender, TextChangedEventArgs e) {
            var H1 = numericH1.GetValue();
            // A zero H1 is accepted. The labels also need a positive width and a non-negative H2.
            if (H1 != null && H1 >= 0) {
                UpdateH1(H1.Value);
            }
        }
        private void UpdateH1(double H1) {
            var H2 = numericH2.GetValue();
            var width = numericWidth.GetValue();
            bool check = H2 != null && H2 >= 0 && width != null && width > 0;
            foreach (Ridge ridge in SelectedElements.Cast<Ridge>()) {
                // H1 is applied to every selected ridge even when the offset labels cannot be
                // recalculated.
                ridge.H1Display = H1;
                if (check) {
                    var rightSlantLength = H2.Value / Math.Sin(ridge.RightFaceSlope);
                    var leftSlantLength = H1 / Math.Sin(ridge.LeftFaceSlope);
                    RefreshOffsetLabels(leftSlantLength - rightSlantLength, width.Value);
                }
            }
        }

        private void numericH2_TextChanged(object sender, TextChangedEventArgs e) {
            var H2 = numericH2.GetValue();
            // Same rule as H1, the other way round: H2 of zero or more is applied to all selected
            // ridges, and the labels are refreshed only when H1 and a positive width parse.
            if (H2 != null && H2 >= 0) {
                var H1 = numericH1.GetValue();
                var width = numericWidth.GetValue();
                bool check = H1 != null && H1 >= 0 && width != null && width > 0;
                foreach (Ridge ridge in SelectedElements.Cast<Ridge>()) {
                    ridge.H2Display = H2.Value;
                    if (check) {
                        var rightSlantLength = H2.Value / Math.Sin(ridge.RightFaceSlope);
                        var leftSlantLength = H1.Value / Math.Sin(ridge.LeftFaceSlope);
                        RefreshOffsetLabels(leftSlantLength - rightSlantLength, width.Value);
                    }
                }
            }
        }

        private void RefreshOffsetLabels(double offset, double width) {
            // The labels split the width around the slant-length difference, rounded to 2 places.
            // With width 0.2 and offset 0.05 they read 0.15 and 0.05. With offset 0.15 they read
            // 0.25 and -0.05, and the negative one turns red.
            var offset1 = Math.Round(width / 2 + offset, 2);
            var offset2 = Math.Round(width / 2 - offset, 2);
            tbH1Value.Text = offset1.ToString();
            tbH2Value.Text = offset2.ToString();
            if (offset1 < 0) {
                tbH1Value.Foreground = Brushes.Red;
            }
            else {
                tbH1Value.Foreground = Brushes.Black;
            }
            if (offset2 < 0) {
                tbH2Value.Foreground = Brushes.Red;
            }
            else {
                tbH2Value.Foreground = Brushes.Black;
            }
        }

        #endregion
    }
}

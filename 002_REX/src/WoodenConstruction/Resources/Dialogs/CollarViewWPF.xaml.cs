/*
 * Lets the user select rafter pairs or collars in an element viewer, then add, remove or edit roof
 * collars on them. Clicks in the viewer arrive through the shared Storehouse events and change the
 * SelectedElements collection. Each change to that collection goes through
 * SelectedElements_CollectionChanged, which updates shape highlighting, the button label, the size
 * boxes, the connection-type combo, the position and level controls and the allowed range labels.
 * Edits in the width, height, position, type and level controls are written back to the selected
 * collars, while btAddCollar either creates collars on each selected pair's ridge or removes the
 * selected collars, and then redraws the viewer. Dispose must be called to unsubscribe from the
 * singleton events and detach the viewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using REX.WoodenConstruction.Main.Abstract;
using REX.WoodenConstruction.Main.ConcreteElements;
using REX.WoodenConstruction.Main.ExtensionImplementation;
using REX.WoodenConstruction.Resources.Dialogs.Viewers.ElementViewer;
using RC = ResourcesCore;
using REX.WoodenConstruction.Main.ExtensionImplementation.Events.EventArguments;
using REX.WoodenConstruction.Main.ExtensionImplementation.Concrete_elements;
using REX.WoodenConstruction.Enums;

namespace REX.WoodenConstruction.Resources.Dialogs
{
		/// <summary>
		/// Interaction logic for CollarViewWPF.xaml
		/// </summary>
		public partial class CollarViewWPF : UserControl, IWPFControl
		{
				#region Props and Flds
				/// <summary>
				/// Current selection. Every Add, Remove or Clear on it runs
				/// SelectedElements_CollectionChanged, so each mutation triggers a full refresh of
				/// the form.
				/// </summary>
				private ObservableCollection<Main.Abstract.Element> SelectedElements { get; set; }
				/// <summary>
				/// The delegate instances are kept in these fields so that the very same instances
				/// can be unsubscribed later in DisposeEventHandlers and Dispose.
				/// </summary>
				private EventHandler<EventArgs<Shape>> elementSelectionChanged;
				private EventHandler collarsRefreshed;
				private NotifyCollectionChangedEventHandler collectionChanged;
				/// <summary>
				/// True only while cbNormalizedValue_SelectionChanged writes the width and height
				/// boxes, so the TextChanged handlers do not clear the nominal size that caused the
				/// change.
				/// </summary>
				private bool _isNormUpdated = false;

				/// <summary>
				/// Unit symbol from the extension, shown next to the inputs and appended to the min
				/// and max labels.
				/// </summary>
				private string dimensionUnit;

				Extension underlyingExtension;
				Viewers.ElementViewer.Viewer viewer;

				public Viewers.ElementViewer.Viewer View
				{
						get
						{
								return viewer;
						}
				}

				/// <summary>
				/// When true, numericPosition_LostFocus shows an error box for a position outside
				/// the allowed range.
				/// </summary>
				public bool Activate { get; set; }
				#endregion

				#region Constructor
				/// <summary>
				/// Numeric format for the width and height boxes; the constructor replaces the F3
				/// default with ext.GetPrecision().
				/// </summary>
				private string prec = "F3";

				/// <summary>
				/// SelectedElements and its handler are set up before InitializeEventHandlers,
				/// because selection events write into the collection. The viewer is created here
				/// but is added to panelViewer only in UserControl_Loaded, and it takes
				/// panelViewer's height.
				/// </summary>
				internal CollarViewWPF(Extension ext)
				{
						InitializeComponent();
						SelectedElements = new ObservableCollection<Main.Abstract.Element>();

						this.underlyingExtension = ext;

						collectionChanged = new NotifyCollectionChangedEventHandler(SelectedElements_CollectionChanged);
						SelectedElements.CollectionChanged += collectionChanged;

						viewer = new Viewers.ElementViewer.Viewer(this.underlyingExtension, BusinessElementType.Collar);
						viewer.Width = 802;
						viewer.BorderBrush = System.Windows.Media.Brushes.Black;
						viewer.BorderThickness = new Thickness(1);
						viewer.Height = panelViewer.Height;

						InitializeEventHandlers();
						InitializeCombos();

						this.prec = ext.GetPrecision();

						cbNormalizedValue.ItemsSource = NominalSizeItem.GetItems(ext.IsLengthMetricUnits());
						cbNormalizedValue.SelectionChanged += cbNormalizedValue_SelectionChanged;

						dimensionUnit = ext.GetDimensionSymbol();
						this.textBlock3.Text = dimensionUnit;
						this.textBlock6.Text = dimensionUnit;
						this.textBlock11.Text = dimensionUnit;
				}


				/// <summary>
				/// Copies the chosen nominal size into the width and height boxes, converted to
				/// display units and rounded to 3 decimals. The _isNormUpdated flag stays set
				/// around these writes.
				/// </summary>
				void cbNormalizedValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						var cb = sender as ComboBox;
						if(cb != null)
						{
								var selected = cb.SelectedItem as NominalSizeItem;
								if(selected != null)
								{
										_isNormUpdated = true;
										this.numericWidth.Text = Math.Round(Main.RexValue.ConvertLengthInterfaceToDisplayValue(selected.InterfaceWidth), 3).ToString();
										this.numericHeight.Text = Math.Round(Main.RexValue.ConvertLengthInterfaceToDisplayValue(selected.InterfaceHeight), 3).ToString();
										_isNormUpdated = false;
								}
						}
				}

				#endregion

				#region Disposing

				/// <summary>
				/// Unsubscribes from the Storehouse events first, so the singleton stops calling
				/// into this control. It then detaches and disposes the viewer. After this, viewer
				/// and underlyingExtension are null, so methods that use them must not run.
				/// </summary>
				public void Dispose()
				{
						this.DisposeEventHandlers();
						this.SelectedElements.CollectionChanged -= this.collectionChanged;
						this.collectionChanged = null;

						if(panelViewer.Children.Contains(this.viewer))
						{
								panelViewer.Children.Remove(this.viewer);
						}
						this.viewer.Dispose();
						this.viewer = null;
						this.underlyingExtension = null;
						this.comboLevels.ItemsSource = null;
						this.canvasMain.Children.Clear();

				}

				#endregion

				#region Init Methods

				/// <summary>
				/// Levels come from the extension data and are shown by their Name property.
				/// </summary>
				private void InitializeCombos()
				{
						this.comboLevels.ItemsSource = underlyingExtension.Data.Levels;
						this.comboLevels.DisplayMemberPath = "Name";
				}

				#endregion 

				#region Event handling

				#region Selected Elements events

				/// <summary>
				/// An Add highlights the new shapes, and a Remove or Reset unhighlights the
				/// OldItems. OldItems is null for the Reset raised by Clear, which is why it is
				/// checked.
				/// </summary>
				private void SelectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
				{
						if(e.Action == NotifyCollectionChangedAction.Add)
						{
								foreach(Main.Abstract.Element item in e.NewItems)
								{
										RefreshShapeSelection(item, true);
								}
						}

						if(e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
						{
								if(e.OldItems != null)
								{
										foreach(Main.Abstract.Element item in e.OldItems)
										{
												RefreshShapeSelection(item, false);
										}
								}
						}

						// A selection made only of rafter pairs resets the type combo to index 0
						// (Front).
						if(SelectedElements.Count > 0 && SelectedElements.Where(elem => elem is RafterPair).Count() == SelectedElements.Count)
						{
								this.comboCollarType.SelectedIndex = 0;
								this.btAddCollar.IsEnabled = true;
						}
						else
						{
								this.btAddCollar.IsEnabled = false;
						}

						RefreshButtonLabels();
						RefreshTextBoxes();
						RefreshCollarCombo();
						RefreshPosition();
						RefreshCollarZValue();
						RefreshMinMaxValues();

						// The default position for pairs is the midpoint of the range that all of
						// them share: the largest MinPosition and the smallest MaxPosition. For
						// example, ranges [1,5] and [2,4] give 2 and 4, and the box shows 3.
						// Rafter pairs go through the ICollar cast here.
						if(SelectedElements.Count > 0 && SelectedElements[0] is RafterPair)
						{
								double lowerPos = SelectedElements.Cast<ICollar>().Max(coll => coll.MinPosition);
								double upperPos = SelectedElements.Cast<ICollar>().Min(coll => coll.MaxPosition);
								this.numericPosition.Text = Math.Round((lowerPos + upperPos) / 2, 2).ToString();
						}

						// Runs last, so whenever anything is selected the button ends up enabled,
						// whatever the earlier steps set.
						if(SelectedElements.Count > 0)
						{
								this.btAddCollar.IsEnabled = true;
						}
				}

				/// <summary>
				/// Any collar in the selection turns the button into Remove, which takes precedence
				/// over Add for rafter pairs.
				/// </summary>
				private void RefreshButtonLabels()
				{
						if(SelectedElements.Where(el => el is Collar).Count() > 0)
						{
								this.btAddCollar.IsEnabled = true;
								btAddCollar.Content = RC.CommonStrings.RemoveCollars;
						}
						else if(SelectedElements.Where(el => el is RafterPair).Count() > 0)
						{
								this.btAddCollar.IsEnabled = true;
								btAddCollar.Content = RC.CommonStrings.AddCollar;
						}
						else
						{
								this.btAddCollar.IsEnabled = false;
								btAddCollar.Content = RC.CommonStrings.AddCollar;
						}
				}

				/// <summary>
				/// Finds the visual whose tag points back to item, sets its IsSelected flag and
				/// redraws its stroke to show the new state.
				/// </summary>
				private void RefreshShapeSelection(Main.Abstract.Element item, bool isSelected)
				{
						var shape = item.Visual.Where(vis => (vis.Tag as BusinessElementAndType).Element == item).FirstOrDefault();
						if(shape != null)
						{
								if(shape.Tag is BusinessElementAndType)
								{
										(shape.Tag as BusinessElementAndType).IsSelected = isSelected;

										shape.RefreshStroke(true);
								}
						}
				}

				/// <summary>
				/// Runs only when the first selected element is a collar, and treats every selected
				/// element as a collar. Level mode (index 1) is chosen when every collar has a
				/// level, and the level combo shows that level only if all share it. Index 0 is
				/// chosen when none has a level, and a mix clears both combos.
				/// </summary>
				private void RefreshPosition()
				{
						if(SelectedElements.Count > 0 && SelectedElements[0] is Collar)
						{
								var position = ((Collar)SelectedElements[0]).InsertPosition;

								// Compares the rest of the selection with the first element. For
								// example, positions 2, 2, 3 give one match against the needed
								// two, so the box is left empty.
								if(SelectedElements.Skip(1).Where(collar => ((Collar)collar).InsertPosition == position).Count() == SelectedElements.Count - 1)
								{
										this.numericPosition.Text = position.ToString();
								}
								else
								{
										this.numericPosition.Text = string.Empty;
								}

								if(SelectedElements.Cast<ICollar>().Where(coll => coll.SelectedLevel == null).Count() == 0)
								{
										this.comboPosition.SelectedIndex = 1;
										var lvl = ((ICollar)SelectedElements[0]).SelectedLevel;
										if(SelectedElements.Skip(1).Cast<ICollar>().Where(coll => coll.SelectedLevel == lvl).Count() == SelectedElements.Count - 1)
										{
												this.comboLevels.SelectedItem = lvl;
										}
										else
										{
												this.comboLevels.SelectedItem = null;
										}
								}
								else if(SelectedElements.Cast<ICollar>().Where(coll => coll.SelectedLevel == null).Count() == SelectedElements.Count)
								{
										this.comboPosition.SelectedIndex = 0;
										this.comboLevels.SelectedItem = null;
								}
								else
								{
										this.comboPosition.SelectedItem = null;
										this.comboLevels.SelectedItem = null;
								}
						}

				}

				/// <summary>
				/// Maps the connection type to a combo index in the order Front, Back, Symmetrical,
				/// UnderRafters. The same 0 to 3 mapping is used in btAddCollar_Click and
				/// comboCollarType_SelectionChanged, so all three must change together. Mixed types
				/// give -1.
				/// </summary>
				private void RefreshCollarCombo()
				{
						if(SelectedElements.Count > 0 && SelectedElements[0] is Collar)
						{
								if(SelectedElements.Where(element => ((Collar)element).ConnectionType == ((Collar)SelectedElements[0]).ConnectionType).Count() == SelectedElements.Count)
								{
										switch(((Collar)SelectedElements[0]).ConnectionType)
										{
												case CollarConnectionEnum.Front:
														this.comboCollarType.SelectedIndex = 0;
														break;
												case CollarConnectionEnum.Back:
														this.comboCollarType.SelectedIndex = 1;
														break;
												case CollarConnectionEnum.Symmetrical:
														this.comboCollarType.SelectedIndex = 2;
														break;
												case CollarConnectionEnum.UnderRafters:
														this.comboCollarType.SelectedIndex = 3;
														break;
										}
								}
								else
								{
										this.comboCollarType.SelectedIndex = -1;
								}
						}
				}

				/// <summary>
				/// Values are compared for exact double equality in display units; any difference
				/// empties the box. Shared values are formatted with prec.
				/// </summary>
				private void RefreshTextBoxes()
				{
						if(SelectedElements.Count > 0)
						{
								var height = SelectedElements[0].Height[UnitInterfaceEnum.Display];
								if(SelectedElements.Where(el => el.Height[UnitInterfaceEnum.Display] == height).Count() == SelectedElements.Count)
								{
										this.numericHeight.Text = height.ToString(prec);
								}
								else
								{
										this.numericHeight.Text = string.Empty;
								}

								var width = SelectedElements[0].Width[UnitInterfaceEnum.Display];

								if(SelectedElements.Where(el => el.Width[UnitInterfaceEnum.Display] == width).Count() == SelectedElements.Count)
								{
										this.numericWidth.Text = width.ToString(prec);
								}
								else
								{
										this.numericWidth.Text = string.Empty;
								}
						}
						else
						{
								this.numericHeight.Text = string.Empty;
								this.numericWidth.Text = string.Empty;
						}
				}

				/// <summary>
				/// Subscribes to the singleton events; DisposeEventHandlers removes the same
				/// delegates.
				/// </summary>
				private void InitializeEventHandlers()
				{
						elementSelectionChanged = new EventHandler<EventArgs<Shape>>(Events_ElementSelectionChanged);
						collarsRefreshed = new EventHandler(Events_CollarsRefreshed);
						Storehouse.Instance.Events.ElementSelectionChanged += elementSelectionChanged;
						Storehouse.Instance.Events.CollarsRefreshed += collarsRefreshed;
				}

				private void DisposeEventHandlers()
				{
						Storehouse.Instance.Events.ElementSelectionChanged -= elementSelectionChanged;
						Storehouse.Instance.Events.CollarsRefreshed -= collarsRefreshed;
						elementSelectionChanged = null;
						collarsRefreshed = null;
				}

				/// <summary>
				/// When collars are refreshed elsewhere, the whole selection is dropped.
				/// </summary>
				private void Events_CollarsRefreshed(object sender, EventArgs e)
				{
						SelectedElements.Clear();
				}

				/// <summary>
				/// Only rafter pairs and collars react. Without Ctrl the selection is replaced.
				/// ModifierKeys must equal Control exactly, so Ctrl combined with another modifier
				/// counts as a plain click. With Ctrl, a click toggles the element, and adding an
				/// element of a different runtime type first empties the selection.
				/// </summary>
				private void Events_ElementSelectionChanged(object sender, EventArgs<Shape> e)
				{
						if(IsElementAllowedForSelection((e.Value.Tag as BusinessElementAndType).Element))
						{
								if(System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control)
								{
										// Removing one item at a time raises a Remove event that
										// carries OldItems for each element, so the handler
										// unhighlights each shape; Clear would raise a Reset
										// instead.
										while(SelectedElements.Count > 0)
										{
												SelectedElements.RemoveAt(0);
										}
										SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
								}
								else
								{
										if(SelectedElements.Contains((e.Value.Tag as BusinessElementAndType).Element))
										{
												SelectedElements.Remove((e.Value.Tag as BusinessElementAndType).Element);
										}
										else
										{
												if(SelectedElements.Count > 0
												   && SelectedElements[0].GetType() != ((e.Value.Tag as BusinessElementAndType).Element).GetType())
												{
														while(SelectedElements.Count > 0)
														{
																SelectedElements.RemoveAt(0);
														}
												}
												SelectedElements.Add((e.Value.Tag as BusinessElementAndType).Element);
										}

								}
						}
				}

				/// <summary>
				/// Gives the width box focus, rebuilds the collars, then lets the viewer select the
				/// first collar.
				/// </summary>
				public void SetInitialFocus()
				{
						this.numericWidth.Focus();
						RefreshViewer();
						this.viewer.SelectFirstCollar();
				}

				private bool IsElementAllowedForSelection(Main.Abstract.Element elem)
				{
						return elem is RafterPair || elem is Collar;
				}
				#endregion

				/// <summary>
				/// Forwards key presses to the shared events, tagged for the collar view.
				/// </summary>
				private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
				{
						Storehouse.Instance.Events.OnKeyDown(BusinessElementType.Collar, e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key);
				}

				/// <summary>
				/// The viewer joins the visual tree only once the control loads; Dispose removes it
				/// again.
				/// </summary>
				private void UserControl_Loaded(object sender, RoutedEventArgs e)
				{
						panelViewer.Children.Add(viewer);
						this.numericWidth.Focus();
				}

				/// <summary>
				/// Forwards wheel input, with the viewer, to the shared event handler.
				/// </summary>
				private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
				{
						Storehouse.Instance.Events.OnMouseWheel(BusinessElementType.Collar, e.MouseDevice, e.Timestamp, e.Delta, viewer);
				}

				#endregion

				#region Btn and Cmb Events

				/// <summary>
				/// If any collar is selected, the click removes the selected collars. Otherwise it
				/// needs a connection type, width, height and position, plus a position that passes
				/// ValidateZValue. It then creates one collar per selected rafter pair.
				/// </summary>
				private void btAddCollar_Click(object sender, RoutedEventArgs e)
				{
						if(SelectedElements.Where(el => el is Collar).Count() > 0)
						{
								RemoveSelectedCollars();
						}
						else if(this.comboCollarType.SelectedIndex > -1 && !string.IsNullOrEmpty(this.numericWidth.Text) && !string.IsNullOrEmpty(this.numericHeight.Text)
							      && !string.IsNullOrEmpty(this.numericPosition.Text) && ValidateZValue())
						{
								CollarConnectionEnum collarType = CollarConnectionEnum.UnderRafters;
								switch(this.comboCollarType.SelectedIndex)
								{
										case 0:
												collarType = CollarConnectionEnum.Front;
												break;
										case 1:
												collarType = CollarConnectionEnum.Back;
												break;
										case 2:
												collarType = CollarConnectionEnum.Symmetrical;
												break;
										case 3:
												collarType = CollarConnectionEnum.UnderRafters;
												break;
								}

								// Values are parsed with Double.Parse in the current culture.
								double width = Double.Parse(this.numericWidth.Text);
								double height = Double.Parse(this.numericHeight.Text);
								// These are the distinct parent ridges of the selection. Their
								// NewCollars lists are cleared first, so afterwards they hold only
								// the collars created by this click.
								List<Ridge> ridges = SelectedElements.Cast<RafterPair>().Select(pair => pair.Parent).Distinct().ToList();


								if(SelectedElements.Count > 0 && SelectedElements[0] is RafterPair)
								{
										foreach(Ridge ridge in ridges)
										{
												ridge.NewCollars.Clear();
										}

										foreach(RafterPair element in SelectedElements)
										{
												element.Width.Display = width;
												element.Height.Display = height;


												// The level is assigned only when a position mode is
												// selected in comboPosition.
												if(this.comboPosition.SelectedItem != null)
												{
														element.SelectedLevel = this.comboLevels.SelectedItem as Level;
												}

												element.InsertPosition = Double.Parse(this.numericPosition.Text);

												element.Parent.CreateCollar(element, collarType);
										}
								}

								if(SelectedElements.Count > 0)
								{
										// Each pair is removed one by one so that it is
										// unhighlighted. After the redraw, the newly created
										// collars become the selection.
										while(SelectedElements.Count > 0)
										{
												SelectedElements.RemoveAt(0);
										}
										this.btAddCollar.IsEnabled = false;
								}
								this.viewer.RefreshCollarView();

								foreach(Ridge item in ridges)
								{
										foreach(Collar element in item.NewCollars)
										{
												SelectedElements.Add(element);
										}
								}
								this.btAddCollar.IsEnabled = true;
						}
				}

				/// <summary>
				/// Each selected collar leaves its parent's Collars, drops its rafters and goes
				/// back to the parent's candidate list. Its Id is recorded as deleted only when
				/// greater than -1. The selection itself is left unchanged.
				/// </summary>
				private void RemoveSelectedCollars()
				{
						foreach(Collar element in SelectedElements)
						{
								element.Parent.Collars.Remove(element);
								element.ClearRafters();
								element.Parent.CollarCandidateList.Add(element);

								if(element.Id > -1)
								{
										BeamSystemFace.RoofGeometry.DeletedElements.Add(element.Id);
								}
						}
						this.viewer.RefreshCollarView();
				}

				/// <summary>
				/// The level combo is enabled only in level mode (index 1); leaving that mode
				/// clears the level. The null checks guard against the handler running before both
				/// combos are assigned.
				/// </summary>
				private void comboPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if(this.comboLevels != null && this.comboPosition != null)
						{
								this.comboLevels.IsEnabled = (this.comboPosition.SelectedIndex == 1);

								if(!this.comboLevels.IsEnabled)
								{
										this.comboLevels.SelectedIndex = -1;
								}


								// Index 0 shows the first picture and hides the level text. Any
								// other index shows the second picture and preselects the first
								// level.
								if(this.comboPosition.SelectedIndex == 0)
								{
										this.imageDescription.Source = new BitmapImage(new Uri("/WoodenConstruction;component/Resources/Collar01.png", UriKind.Relative));
										this.tbLevelName.Visibility = Visibility.Collapsed;
								}
								else
								{
										this.imageDescription.Source = new BitmapImage(new Uri("/WoodenConstruction;component/Resources/Collar02.png", UriKind.Relative));
										this.tbLevelName.Visibility = Visibility.Visible;
										this.comboLevels.SelectedIndex = 0;
								}

						}

						if(SelectedElements != null)
						{
								if(SelectedElements.Count > 0)
								{
										this.btAddCollar.IsEnabled = true;
								}
						}
				}

				/// <summary>
				/// Applies the chosen type to all selected collars at once. It does nothing for
				/// rafter pairs or when no type is chosen (-1).
				/// </summary>
				private void comboCollarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if(SelectedElements != null && this.comboCollarType.SelectedIndex != -1 && SelectedElements.Count > 0 && SelectedElements[0] is Collar)
						{
								CollarConnectionEnum type = CollarConnectionEnum.Front;

								switch(this.comboCollarType.SelectedIndex)
								{
										case 0:
												type = CollarConnectionEnum.Front;
												break;
										case 1:
												type = CollarConnectionEnum.Back;
												break;
										case 2:
												type = CollarConnectionEnum.Symmetrical;
												break;
										case 3:
												type = CollarConnectionEnum.UnderRafters;
												break;
								}

								SelectedElements.Cast<Collar>().ToList().ForEach(element => element.ConnectionType = type);
						}

						if(SelectedElements != null)
						{
								if(SelectedElements.Count > 0)
								{
										this.btAddCollar.IsEnabled = true;
								}
						}
				}

				/// <summary>
				/// A parsed width is written to the elements only when collars are selected. The
				/// default stored is the first element's Width.Base, which matches the typed value
				/// only when it was just written to collars. Manual typing clears the nominal size.
				/// </summary>
				private void numericWidth_TextChanged(object sender, TextChangedEventArgs e)
				{
						double width;
						if(!string.IsNullOrEmpty(this.numericWidth.Text) && double.TryParse(this.numericWidth.Text, out width) && SelectedElements.Count > 0 && SelectedElements[0] is Collar)
						{
								SelectedElements.ToList().ForEach(element => element.WidthDisplay = width);
						}

						if(this.numericWidth.Text != "" && double.TryParse(this.numericWidth.Text, out _))
						{

								if(this.SelectedElements.Count > 0)
								{
										Persisters.DefaultValuesManager.Instance.CollarTab.Width = SelectedElements[0].Width.Base; 
								}

								if(!_isNormUpdated)
								{
										cbNormalizedValue.SelectedValue = null;
								}
						}
				}


				/// <summary>
				/// Works like the width handler, but here the nominal size is cleared only when
				/// something is selected.
				/// </summary>
				private void numericHeight_TextChanged(object sender, TextChangedEventArgs e)
				{
						double height;
						if(!string.IsNullOrEmpty(this.numericHeight.Text) && double.TryParse(this.numericHeight.Text, out height))
						{
								if(SelectedElements.Count > 0)
								{
										if(SelectedElements[0] is Collar)
										{
												SelectedElements.ToList().ForEach(element => element.HeightDisplay = height);
										}
										Persisters.DefaultValuesManager.Instance.CollarTab.Height = SelectedElements[0].Height.Base;

										if(!_isNormUpdated)
										{
												cbNormalizedValue.SelectedValue = null;
										}
								}
						}
				}

				/// <summary>
				/// On leaving the box, each selected collar moves to the typed position. That
				/// position is relative to the chosen level in level mode (index 1), and otherwise
				/// no level is passed.
				/// </summary>
				private void numericPosition_LostFocus(object sender, RoutedEventArgs e)
				{
						if(SelectedElements.Count > 0 && SelectedElements[0] is Collar && !string.IsNullOrEmpty(this.numericPosition.Text) && ValidateZValue())
						{
								Level lvl = null;
								if(this.comboPosition.SelectedIndex == 1)
								{
										lvl = this.comboLevels.SelectedItem as Level;
								}

								foreach(Collar element in SelectedElements.Cast<Collar>())
								{
										element.ChangeCollarPosition(Double.Parse(this.numericPosition.Text), lvl);
								}

								// The selection is copied before the viewer refresh, then each
								// element is added back, which raises Add events and highlights
								// them again.
								var lista = SelectedElements.Take(SelectedElements.Count).ToList();
								viewer.RefreshCollarView();

								lista.ForEach(el =>
								{
										SelectedElements.Add(el);
								});
						}

						// Runs even when nothing was applied above, so an invalid position always
						// reaches the message box if Activate is set.
						if(!ValidateZValue() && this.Activate)
						{
								System.Windows.MessageBox.Show(RC.CommonStrings.PositionOutOfRange, RC.CommonStrings.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
						}
				}

				public void SetFocusBackToWPF()
				{
						tbFocus.Focus();
				}

				/// <summary>
				/// Returns true when nothing is selected or the first element is not an ICollar.
				/// Otherwise the position must lie inclusively between the largest MinPosition and
				/// the smallest MaxPosition. With ranges [1,5] and [2,4], 4 passes and 4.01 fails.
				/// As side effects, it paints the box and enables or disables the button, and any
				/// parse failure counts as invalid.
				/// </summary>
				private bool ValidateZValue()
				{
						try
						{
								if(SelectedElements.Count > 0 && SelectedElements[0] is ICollar)
								{
										if(string.IsNullOrEmpty(this.numericPosition.Text))
										{
												numericPosition.PaintAsInvalid();
												btAddCollar.IsEnabled = false;
												return false;
										}

										double lowerZ = 0;
										double upperZ = 0;

										lowerZ = SelectedElements.Cast<ICollar>().Max(coll => coll.MinPosition);
										upperZ = SelectedElements.Cast<ICollar>().Min(coll => coll.MaxPosition);
										double newPos = Double.Parse(this.numericPosition.Text);

										if(newPos <= upperZ && newPos >= lowerZ)
										{
												numericPosition.PaintAsValid();
												if(SelectedElements.Where(el => el is RafterPair).Count() > 0)
												{
														btAddCollar.IsEnabled = true;
												}
												return true;
										}
										else
										{
												numericPosition.PaintAsInvalid();
												btAddCollar.IsEnabled = false;
												return false;
										}
								}
						}
						catch
						{
								numericPosition.PaintAsInvalid();
								btAddCollar.IsEnabled = false;
								return false;
						}
						return true;
				}

				#endregion

				#region wpf events

				/// <summary>
				/// Removes "e" and "+" so exponent notation cannot be typed, moves the caret to the
				/// end after a rewrite, and then revalidates.
				/// </summary>
				private void numericPosition_TextChanged(object sender, TextChangedEventArgs e)
				{
						var prev = (sender as Xceed.Wpf.Controls.NumericTextBox).Text;

						var next = (sender as Xceed.Wpf.Controls.NumericTextBox).Text.Replace("e", "").Replace("+", "");
						if(prev != next)
						{
								(sender as Xceed.Wpf.Controls.NumericTextBox).Text = next;
								(sender as Xceed.Wpf.Controls.NumericTextBox).SelectionStart = (sender as Xceed.Wpf.Controls.NumericTextBox).Text.Length;
						}
						this.ValidateZValue();
				}

				private void comboLevels_SelectionChanged(object sender, SelectionChangedEventArgs e)
				{
						if(this.underlyingExtension != null)
						{
								// assign selected leveli elements kao je level na combou
								for(int i = 0; i < SelectedElements.Count; i++)
								{
										// Pushes the chosen level to every selected element.
										// RefreshMinMaxValues then assigns levels again based on
										// the position mode.
										if((SelectedElements[i] as ICollar).SelectedLevel != this.comboLevels.SelectedItem)
										{
												(SelectedElements[i] as ICollar).SelectedLevel = this.comboLevels.SelectedItem as Level;
										}
								}

								ValidateZValue();

								RefreshMinMaxValues();
								RefreshCollarZValue();
								RefreshLevelDescription();
						}
				}

				/// <summary>
				/// Shows the level name with its elevation, converted to display units and rounded
				/// to 2 decimals, always followed by the millimetre unit string.
				/// </summary>
				void RefreshLevelDescription()
				{
						Level lvl = this.comboLevels.SelectedItem as Level;
						if(lvl != null)
						{
								StringBuilder sb = new StringBuilder();
								sb.Append(lvl.Name);
								sb.Append(": ");
								sb.Append(Math.Round(Main.RexValue.ConvertLengthInterfaceToDisplayValue(lvl.Elevation), 2).ToString());
								sb.Append(" ");
								sb.Append(RC.CommonStrings.MilimetersUnit);
								this.tbLevelName.Text = sb.ToString();
						}
						else
						{
								this.tbLevelName.Text = string.Empty;
						}
				}

				///<summary> Sets textbox text to selected collar z position value if all selected collars have the same value </summary> 
				private void RefreshCollarZValue()
				{
						List<Collar> selectedCollars = new List<Collar>();
						SelectedElements.ToList().ForEach(elem =>
						{
								if(elem is Collar)
								{
										selectedCollars.Add(elem as Collar);
								}
						});

						if(selectedCollars.Count > 0)
						{
								bool isEqual = true;

								// Compares each collar with the previous one, so any change along
								// the list marks the positions as unequal.
								for(int i = 1; i < selectedCollars.Count; i++)
								{
										if(selectedCollars[i - 1].BasePosition != selectedCollars[i].BasePosition)
										{
												isEqual = false;
												break;
										}
								}

								if(isEqual)
								{
										// With a level, the value is measured from that level. For
										// example, a BasePosition of 3.0 and an elevation of 1.0
										// give 2.0 in interface units before conversion. Without a
										// level, it uses the distance from the ridge.
										Level lvl = this.comboLevels.SelectedItem as Level;
										double z;
										if(lvl != null)
										{
												z = Main.RexValue.ConvertLengthInterfaceToDisplayValue(selectedCollars[0].BasePosition - lvl.Elevation);
										}
										else
										{
												z = Main.RexValue.ConvertLengthInterfaceToDisplayValue(selectedCollars[0].BasePositionFromRidge);
										}
										this.numericPosition.Text = z.ToString("f2");
								}
						}
				}

				///<summary>
				/// Updates selected collars level, gather all selected collars, 
				/// calculates lower and upper values from which the collar z position can be adjusted and updates corresponding TextBlock
				///</summary>
				private void RefreshMinMaxValues()
				{
						Level lvl = null;
						// Outside level mode, lvl stays null, so every selected element loses its
						// level.
						if(this.comboPosition.SelectedIndex == 1)
						{
								lvl = this.comboLevels.SelectedItem as Level;
						}

						SelectedElements.ToList().Cast<ICollar>().ToList().ForEach(coll =>
						{
								coll.SelectedLevel = lvl;
						});

						if(SelectedElements.Count > 0)
						{
								double lowerVal = SelectedElements.ToList().Cast<ICollar>().Max(coll => coll.MinPosition);
								double upperVal = SelectedElements.ToList().Cast<ICollar>().Min(coll => coll.MaxPosition);

								// With a level chosen, tbMaxValue shows the lower bound and
								// tbMinValue the upper, the reverse of the no-level case.
								if(comboLevels.SelectedItem == null)
								{
										this.tbMaxValue.Text = upperVal.ToString();
										this.tbMinValue.Text = lowerVal.ToString();
								}
								else
								{
										this.tbMaxValue.Text = lowerVal.ToString();
										this.tbMinValue.Text = upperVal.ToString();
								}

								string dimensionLabel = string.Format(" {0}", dimensionUnit);
								tbMaxValue.Text += dimensionLabel;
								tbMinValue.Text += dimensionLabel;

						}
						else
						{
								this.tbMaxValue.Text = string.Empty;
								this.tbMinValue.Text = string.Empty;
						}
				}


				#endregion

				/// <summary>
				/// Makes each ridge recompute its collars, then redraws the collar view.
				/// SetInitialFocus calls this before selecting the first collar.
				/// </summary>
				internal void RefreshViewer()
				{
						underlyingExtension.Data.RoofGeometry.RidgePositons.ForEach(ridge =>
						{
								ridge.UpdateCollars();
						});

						this.viewer.RefreshCollarView();
				}
		}
}

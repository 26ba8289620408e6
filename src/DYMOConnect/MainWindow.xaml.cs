using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DYMO.Application.Windows.AttachedProperties;
using DYMO.Application.Windows.Controls;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Windows;

namespace DYMO.DCDesktop
{
	/// <summary>
	/// The main window: builds the label, reads the optional CSV file and joins the label view,
	/// the data, the rulers, the hints and the commands to the services.
	/// </summary>
	public partial class MainWindow : Window, IChippable
	{
		private readonly IDYMOEventService _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
		private readonly IUndoService _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;
		private readonly IHelpService _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
		private readonly ILabelService _labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value;
		private readonly ILabelObjectService _labelObjectService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelObjectService>().Value;
		private object _activeLabelObjectTab;

		public MainWindow()
		{
			Resolution.ScreenScale = new WindowsScreenResolutionFactory().GetDPI() / 96;
			ZoomService = ServiceLocator.Instance.CreateServiceFromInterface<IZoomService>().Value;
			Chips = new List<Chip>();
			Label = CreateLabel();
			_labelService.CurrentLabel = Label;
			IPreferenceService preferences = ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value;
			LabelObjectTabs = new ILabelObject[]
			{
				preferences.GetDefaultLabelObject<ITextObject>(), preferences.GetDefaultLabelObject<IAddressObject>(),
				preferences.GetDefaultLabelObject<IDateTimeObject>(), preferences.GetDefaultLabelObject<ICounterObject>(),
				preferences.GetDefaultLabelObject<IBarcodeObject>(), preferences.GetDefaultLabelObject<IQRCodeObject>()
			}.Select(d => Label.LayoutManager.LabelObjects.FirstOrDefault(o => o.GetType() == d.GetType()) ?? d).ToDictionary(TabName);

			string[] args = Environment.GetCommandLineArgs();
			DataTable table = args.Length > 1 ? ReadCsv(args[1]) : new DataTable();
			ColumnNames = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
			Rows = table.DefaultView;

			DataContext = this;
			InitializeComponent();

			horizontalRuler.ChipTarget = this;
			verticalRuler.ChipTarget = this;
			SelectionEvents.AddSelectItemsHandler(labelMapping, LabelMapping_SelectItems);
			// After the overlay and the viewer have taken the new zoom level and been laid out.
			ZoomService.PropertyChanged += (s, e) => Dispatcher.BeginInvoke(new Action(UpdateChips), DispatcherPriority.Loaded);
		}

		public ILabel<ILayoutManager> Label { get; private set; }

		public IZoomService ZoomService { get; private set; }

		public List<string> ColumnNames { get; private set; }

		public DataView Rows { get; private set; }

		/// <summary>
		/// One tab per object kind of the model, named after the kind: the label's object of that
		/// kind, or a default one where the label holds none.
		/// </summary>
		public Dictionary<string, ILabelObject> LabelObjectTabs { get; private set; }

		/// <summary>
		/// The selected tab; selecting one publishes its object to the hint behaviours.
		/// </summary>
		public object ActiveLabelObjectTab
		{
			get { return _activeLabelObjectTab; }
			set
			{
				_activeLabelObjectTab = value;
				if (value != null)
				{
					_eventService.GetEvent<LabelObjectActiveTabChangedEvent>().Publish(((KeyValuePair<string, ILabelObject>)value).Value);
				}
			}
		}

		public List<Chip> Chips { get; private set; }

		public event EventHandler ChipsChanged;

		/// <summary>
		/// A label of about 3.5 x 1.125 inches holding a text, an address, a date-time, a barcode
		/// and a QR code object.
		/// </summary>
		private static ILabel<ILayoutManager> CreateLabel()
		{
			DYMOLabel label = new DYMOLabel(3.5f, 1.125f);
			label.LayoutManager.Add(new TextObject { Layout = new LabelObjectLayout(0.1f, 0.1f, 1.4f, 0.3f) });
			label.LayoutManager.Add(new AddressObject { Layout = new LabelObjectLayout(0.1f, 0.45f, 1.4f, 0.6f) });
			label.LayoutManager.Add(new DateTimeObject { Layout = new LabelObjectLayout(1.6f, 0.1f, 1.0f, 0.25f) });
			label.LayoutManager.Add(new BarcodeObject { Layout = new LabelObjectLayout(1.6f, 0.45f, 1.0f, 0.6f) });
			label.LayoutManager.Add(new QRCodeObject { Layout = new LabelObjectLayout(2.7f, 0.2f, 0.7f, 0.7f) });
			return label;
		}

		private static string TabName(ILabelObject labelObject)
		{
			return labelObject.GetType().Name.Replace("Object", "");
		}

		/// <summary>
		/// The first line gives the column names, each further line a row; a field in double
		/// quotes may hold commas, and "" stands for one quote.
		/// </summary>
		private static DataTable ReadCsv(string path)
		{
			DataTable table = new DataTable();
			string[] lines = File.ReadAllLines(path);
			if (lines.Length == 0)
				return table;

			foreach (string name in SplitCsvLine(lines[0]))
			{
				table.Columns.Add(name);
			}
			foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
			{
				table.Rows.Add(SplitCsvLine(line).Take(table.Columns.Count).ToArray<object>());
			}
			return table;
		}

		private static List<string> SplitCsvLine(string line)
		{
			List<string> fields = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else if (c == '"')
					quoted = !quoted;
				else if (c == ',' && !quoted)
				{
					fields.Add(field.ToString());
					field.Clear();
				}
				else
					field.Append(c);
			}
			fields.Add(field.ToString());
			return fields;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (_helpService.ShouldShowHelpTips(EHelpTipsPage.DataMappingPage))
			{
				_helpService.ShowHelpTips(EHelpTipsPage.DataMappingPage);
			}
		}

		private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_eventService.GetEvent<CurrentRowChangedEvent>().Publish(dataGrid.SelectedItem);
		}

		/// <summary>
		/// Selects the objects whose overlay meets the rectangle drawn in the scroll view.
		/// </summary>
		private void LabelMapping_SelectItems(object sender, RoutedEventArgs e)
		{
			SelectItemsEventArgs args = e as SelectItemsEventArgs;
			Rect selection = new Rect(args.RectSource.TranslatePoint(args.SelectionRect.TopLeft, labelMapping), args.SelectionRect.Size);

			_labelObjectService.CurrentLabelObjects.Clear();
			foreach (ILabelObject labelObject in Label.LayoutManager.LabelObjects)
			{
				if (labelMapping.GetRectOfLabelObject(labelObject).IntersectsWith(selection))
				{
					_labelObjectService.CurrentLabelObjects.Add(labelObject);
				}
			}
			UpdateChips();
		}

		/// <summary>
		/// One chip on each ruler at the left and top edges of every selected object, in screen
		/// coordinates.
		/// </summary>
		private void UpdateChips()
		{
			Chips.Clear();
			foreach (ILabelObject labelObject in _labelObjectService.CurrentLabelObjects)
			{
				Point topLeft = labelMapping.PointToScreen(labelMapping.GetRectOfLabelObject(labelObject).TopLeft);
				Chips.Add(new Chip { Orientation = Orientation.Horizontal, Location = topLeft.X, Color = Colors.Red });
				Chips.Add(new Chip { Orientation = Orientation.Vertical, Location = topLeft.Y, Color = Colors.Red });
			}
			ChipsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ZoomIn_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			ZoomService.IncrementZoom(EZoomDirection.In);
		}

		private void ZoomOut_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			ZoomService.IncrementZoom(EZoomDirection.Out);
		}

		private void ShowDataMappingPageHelpTips_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			_helpService.ShowHelpTips(EHelpTipsPage.DataMappingPage);
		}

		private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			_undoService.Undo();
		}

		private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			_undoService.Redo();
		}

		private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Close();
		}
	}
}

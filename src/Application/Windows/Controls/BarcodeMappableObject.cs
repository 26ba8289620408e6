/*
 * Lets a barcode on the label be bound to data columns, either by dropping a column onto it or
 * through a popup editor. The popup edits a separate text object built from the barcode's data.
 * Each FormattedText change to that copy is turned back into a DataString, written to the barcode,
 * and the placeholder icon is refreshed. The icon shows only while the barcode has no data text.
 */
using DYMO.Application.Windows.MarkupExtensions;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.Windows.DCDesktop.Controls.LabelEditing;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
    public class BarcodeMappableObject : MappableObject
    {
        /// <summary>
        /// Editor from the last call to GetMappingPopupContent, kept so it can be disposed before
        /// the next one replaces it.
        /// </summary>
        private MapEditBox _lastMeb;

        public BarcodeMappableObject(IBarcodeObject barcodeObj)
            : base(barcodeObj)
        {
            // Replaces the popup that the base constructor set as the child with the icon, or with
            // nothing if the barcode already has text.
            this.UpdateContent();
        }

        protected override string GetContentIconPath()
        {
            return "pack://application:,,,/DYMOConnect;component/Resources/Images/barcode-20-active.png";
        }

        protected override bool IsContentIconVisible()
        {
            IBarcodeObject barcodeObj = LabelObject as IBarcodeObject;
            return barcodeObj.Data == null || string.IsNullOrEmpty(barcodeObj.Data.Text);
        }


        protected override UIElement GetMappingPopupContent()
        {
            if (_lastMeb != null)
            {
                _lastMeb.Dispose();
                _lastMeb = null;
            }

            Grid g = new Grid { Background = System.Windows.Media.Brushes.White, Width = 300 };
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star), MinHeight = 30 });

            Image img = new Image { HorizontalAlignment = HorizontalAlignment.Left };
            img.Margin = new Thickness(5);
            img.Source = new VarImageExtension { Source = "pack://application:,,,/DYMOConnect;component/Resources/Images/barcode-14.png" }.ProvideValue(null) as ImageSource;
            g.Children.Add(img);

            MapEditBox meb = new MapEditBox { ShowColumnNamesForMapping = true };
            meb.AllowNewLines = false;
            meb.Margin = new Thickness(5, 0, 5, 5);
            Grid.SetRow(meb, 1);
            // The editor works on a text copy of the barcode, not on the barcode itself, so edits
            // reach the barcode only through LabelObject_PropertyChanged.
            meb.LabelObject = BarcodeToTextHelper.CreateTextObjectFromBarcode(LabelObject as IBarcodeObject);
            meb.LabelObject.PropertyChanged += LabelObject_PropertyChanged;
            g.Children.Add(meb);
            _lastMeb = meb;

            return g;
        }

        private void LabelObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ITextObject txtObj = sender as ITextObject;
            // Only FormattedText changes are written back, and other property changes on the copy
            // are ignored.
            if (e.PropertyName == "FormattedText")
            {
                DataString data = BarcodeToTextHelper.DataStringFromFormattedText(txtObj.FormattedText);
                (this.LabelObject as IBarcodeObject).Data = data;
                this.UpdateContent();
            }
        }
    }
}

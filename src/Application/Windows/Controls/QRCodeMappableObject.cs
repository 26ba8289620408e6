/*
 * Mapping overlay for a QR code. The popup edits a separate text object built from the QR data:
 * either the address of a web address holder, or each item of a multi-part data string, with
 * mapped items as column-name spans and the rest as plain text. Each FormattedText change to that
 * copy is rebuilt into a MultiDataString and written back to the address or to the text holder.
 * The QR data type is then adjusted: AutoFormat when any mapping is present, and Text otherwise
 * for holders that are not web addresses.
 */
using DYMO.Application.Windows.MarkupExtensions;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.Windows.DCDesktop.Controls.LabelEditing;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
    public class QRCodeMappableObject : MappableObject
    {
        /// <summary>
        /// Editor from the previous popup, disposed before a new one is built.
        /// </summary>
        private MapEditBox _lastMeb;

        public QRCodeMappableObject(IQRCodeObject qrObj)
            : base(qrObj)
        {
            this.UpdateContent();
        }

        protected override string GetContentIconPath()
        {
            return "pack://application:,,,/DYMOConnect;component/Resources/Images/qr-20-active.png";
        }

        protected override bool IsContentIconVisible()
        {
            IQRCodeObject qrObj = LabelObject as IQRCodeObject;
            // The placeholder icon shows only while the QR code has no data text.
            return qrObj.Data == null || string.IsNullOrEmpty(qrObj.Data.Text);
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
            img.Source = new VarImageExtension { Source = "pack://application:,,,/DYMOConnect;component/Resources/Images/qr-14.png" }.ProvideValue(null) as ImageSource;
            g.Children.Add(img);
            
            MapEditBox meb = new MapEditBox { ShowColumnNamesForMapping = true };
            meb.AllowNewLines = false;
            meb.Margin = new Thickness(5, 0, 5, 5);
            Grid.SetRow(meb, 1);
            // The editor edits a copy, and its changes come back through TextObj_PropertyChanged,
            // which is attached when the copy is created.
            meb.LabelObject = CreateTextObjectFromQRCode();
            g.Children.Add(meb);
            _lastMeb = meb;

            return g;
        }

        private ITextObject CreateTextObjectFromQRCode()
        {
            // Starts from the preferred default text object, set to always fit and holding an
            // empty Arial 12 black string, so the spans below append to a single line.
            ITextObject lo = ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value.GetDefaultLabelObject<ITextObject>();
            lo.FitMode = ETextFitMode.AlwaysFit;

            FontInfo fi = new FontInfo("Arial", 12, DYMO.LabelAPI.Brushes.Black);
            lo.FormattedText.SetString(string.Empty, fi);

            IQRCodeObject qrContent = LabelObject as IQRCodeObject;
            WebAddressDataHolder holder;
            // For a web address the default object is replaced by one built from the address, so
            // the font set above does not apply there.
            if ((holder = qrContent.DataHolder as WebAddressDataHolder) != null)
            {
                lo = BarcodeToTextHelper.CreateTextObjectFromDataString(holder.Address);
            }
            else if (qrContent.Data is MultiDataString)
            {
                MultiDataString mds = qrContent.Data as MultiDataString;
                // Example: items "ID: " and a mapping to column Name give a plain span "ID: "
                // followed by a mapping span for Name, both on the last line. Each span gets its
                // own clone of the font.
                foreach (DataString ds in mds.Items)
                {
                    if (ds is MappableDataString)
                    {
                        MappableDataString mappable = ds as MappableDataString;
                        lo.FormattedText.AddTextSpanToLastLine(new DataMappingTextSpan(mappable.ColumnName, fi.Clone() as FontInfo, ETextFitMode.AlwaysFit));

                    }
                    else
                    {
                        lo.FormattedText.AddTextSpanToLastLine(new TextSpan(ds.Text, fi.Clone() as FontInfo, ETextFitMode.AlwaysFit));
                    }
                }
            }
            else if (qrContent.Data != null)
            {
                lo.FormattedText.AddTextSpanToLastLine(new TextSpan(qrContent.Data.Text, fi.Clone() as FontInfo, ETextFitMode.AlwaysFit));
            }
            // Attached to whichever object is returned, including the one built from a web
            // address.
            lo.PropertyChanged += TextObj_PropertyChanged;
            return lo;
        }

        private void TextObj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ITextObject txtObj = sender as ITextObject;
            bool hasMapping = false;

            if (e.PropertyName == "FormattedText")
            {
                var ft = txtObj.FormattedText;
                MultiDataString mds = new MultiDataString();
                // Spans are walked in order. Mapping spans add a column mapping and the rest add
                // literal strings, so the data is rebuilt in the order the text shows it.
                foreach (var ts in ft.AllTextSpans)
                {
                    if (ts is DataMappingTextSpan)
                    {
                        mds.AddMapping((ts as DataMappingTextSpan).ColumnName);
                        hasMapping = true;
                    }
                    else
                    {
                        mds.Items.Add(new DataString(ts.Text));
                    }
                }

                IQRCodeObject content = LabelObject as IQRCodeObject;

                // Any mapping switches the type to AutoFormat if it is not already set.
                if (hasMapping && content.QRDataType != EQRCodeType.AutoFormat)
                    content.QRDataType = EQRCodeType.AutoFormat;
                
                WebAddressDataHolder holder;
                // A web address holder receives the MultiDataString itself, mappings included. The
                // other branch stores the string conversion of it in the text holder.
                if ((holder = content.DataHolder as WebAddressDataHolder) != null)
                    holder.Address = mds;
                else
                {
                    // Any holder other than a web address is treated as text, and the type is set
                    // to Text unless a mapping set AutoFormat just before.
                    if (!hasMapping)
                        content.QRDataType = EQRCodeType.Text;
                    (content.DataHolder as TextDataHolder).Value = (string)mds;
                }
                // Refreshes the placeholder icon, since the data text may now be empty or filled.
                this.UpdateContent();
            }
        }
    }
}

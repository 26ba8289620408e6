/*
 * Mapping overlay for a plain text object. Its popup editor works directly on the label's own text
 * object, not on a copy, so no write-back step is needed. The placeholder icon is recomputed at
 * construction and on every change to the formatted text, and it shows only while that text is
 * null or whitespace. The popup icon path is virtual so that subclasses can swap it.
 */
using DYMO.Application.Windows.MarkupExtensions;
using DYMO.LabelAPI.Interfaces;
using DYMO.Windows.DCDesktop.Controls.LabelEditing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
    public class TextMappableObject : MappableObject
    {
        /// <summary>
        /// Editor from the previous popup, disposed before a new one replaces it.
        /// </summary>
        private MapEditBox _lastMeb;

        protected virtual string PopupIconPath
        {
            get
            {
                return "pack://application:,,,/DYMOConnect;component/Resources/Images/text-14.png";
            }
        }

        public TextMappableObject(ITextObject txtObj)
            : base(txtObj)
        {
            this.UpdateContent();
            // Listens to the FormattedText instance present at construction, so edits made through
            // the popup editor also refresh the icon.
            txtObj.FormattedText.FormattedTextChanged += (sender, args) =>
            {
                this.UpdateContent();
            };
        }

        protected override string GetContentIconPath()
        {
            return "pack://application:,,,/DYMOConnect;component/Resources/Images/text-20-active.png";
        }

        protected override bool IsContentIconVisible()
        {
            ITextObject txtObj = LabelObject as ITextObject;
            // Whitespace-only text counts as empty, so text made only of spaces still shows the
            // icon.
            return txtObj.FormattedText == null || string.IsNullOrWhiteSpace(txtObj.FormattedText.ToString());
        }

        protected override UIElement GetMappingPopupContent()
        {
            if (_lastMeb != null)
            {
                _lastMeb.Dispose();
                _lastMeb = null;
            }

            Grid g = new Grid { Background = Brushes.White, Width = 300 };
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            g.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star), MinHeight = 30 });

            Image img = new Image { HorizontalAlignment = HorizontalAlignment.Left };
            img.Margin = new Thickness(5);
            img.Source = new VarImageExtension { Source = PopupIconPath }.ProvideValue(null) as ImageSource;
            g.Children.Add(img);

            MapEditBox meb = new MapEditBox { ShowColumnNamesForMapping = true };
            // AllowNewLines is not set here, unlike the barcode and QR editors.
            meb.Margin = new Thickness(5, 0, 5, 5);
            Grid.SetRow(meb, 1);
            // The editor is bound to the label's text object itself, so edits apply to it
            // immediately.
            meb.LabelObject = LabelObject as ITextObject;
            g.Children.Add(meb);
            _lastMeb = meb;

            return g;
        }
    }
}

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Controls.Windows.Controls
{
    public class FontComboBox : ComboBox
    {
        //**********************************************************
        //Constructor
        //**********************************************************
        public FontComboBox()
        {
            // Items are sorted by family name, so the list order does not depend on how the system
            // enumerates fonts.
            foreach(FontFamily systemFont in Fonts.SystemFontFamilies.OrderBy(p => p.ToString()))
            {
                // Names are stored as strings, so SelectedItem is a font name, not a FontFamily.
                this.Items.Add(systemFont.ToString());
            }
            CreateItemTemplate();
        }

        void CreateItemTemplate()
        {
            //Create a DataTemplate to define how a single item appears in the list
            DataTemplate itemTemplate = new DataTemplate();
            itemTemplate.DataType = typeof(string);

            //Create a StackPanel - this will be used to line items up vertically
            FrameworkElementFactory stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
            stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);

            //Create a TextBlock element that shows the font name in that font
            FrameworkElementFactory textBlockFactory = new FrameworkElementFactory(typeof(TextBlock));
            // A path-less binding targets the item itself. The same name string feeds both the
            // text and, through type conversion, the FontFamily, so each entry draws in its own
            // face.
            textBlockFactory.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding());
            textBlockFactory.SetBinding(TextBlock.FontFamilyProperty, new System.Windows.Data.Binding());
            stackPanelFactory.AppendChild(textBlockFactory);
            itemTemplate.VisualTree = stackPanelFactory;

            //Set the ItemTemplate used by this ComboBox to the template that we have just created
            this.ItemTemplate = itemTemplate;
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Windows.DCDesktop.Controls.LabelEditing
{
    /// <summary>
    /// The chip that stands for a data-mapped field inside the text editor: its text in a rounded
    /// box. The text inherits the font of the inline that holds the chip.
    /// </summary>
    public class DataMappingElement : Border
    {
        public DataMappingElement(string displayText)
        {
            CornerRadius = new CornerRadius(3);
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.SteelBlue;
            Background = Brushes.AliceBlue;
            Child = new TextBlock { Text = displayText };
        }
    }
}

/*
 * Reuses the text mapping overlay for an address object and changes only two icons: the small one
 * heading the mapping popup and the larger one shown while the address text is blank.
 */
using DYMO.LabelAPI.Interfaces;
using System.Windows;
using System.Windows.Controls;
using DYMO.Application.Windows.MarkupExtensions;

namespace DYMO.Application.Windows.Controls
{
    public class AddressMappableObject : TextMappableObject
    {
        public AddressMappableObject(IAddressObject addressObj)
            : base(addressObj)
        {
        }

        protected override string PopupIconPath
        {
            get
            {
                return "pack://application:,,,/DYMOConnect;component/Resources/Images/address-14.png";
            }
        }

        protected override string GetContentIconPath()
        {
            return "pack://application:,,,/DYMOConnect;component/Resources/Images/address-20-active.png";
        }
    }
}

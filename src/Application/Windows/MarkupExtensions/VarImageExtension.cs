/*
 * A XAML markup extension that turns a pack URI string into a BitmapImage, preferring an "@2x"
 * variant of the file on screens above 100 DPI. At that resolution it probes resources in turn:
 * the @2x file, then the named file, then a fallback missing-image resource. At 100 DPI or less,
 * the given URI is used without probing.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.IO;
using DYMO.LabelAPI.Windows;

namespace DYMO.Application.Windows.MarkupExtensions {
    public class VarImageExtension : MarkupExtension {
        private static WindowsScreenResolutionFactory _resFactory = new WindowsScreenResolutionFactory();
        [ConstructorArgument("Source")]
        public string Source {
            get;
            set;
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            if (string.IsNullOrEmpty(Source))
                return null;
            // Source must be an absolute URI; a relative string makes this constructor throw.
            Uri resUri = new Uri(Source);
            if (_resFactory.GetDPI() > 100) {
                //high res
                string fileName = Path.GetFileNameWithoutExtension(resUri.LocalPath);
                string ext = Path.GetExtension(resUri.LocalPath);
                string fullFileName = Path.GetFileName(resUri.LocalPath);
                string hrFileName = fileName + "@2x";
                Uri hrUri = new Uri(resUri.OriginalString.Replace(fullFileName, hrFileName + ext));
                try {
                    // GetResourceStream throws IOException for a missing resource; the stream is
                    // opened only to test presence and is disposed at once.
                    System.Windows.Application.GetResourceStream(hrUri).Stream.Dispose();
                    resUri = hrUri;
                } catch (System.IO.IOException) {
                    //no hr: the normal image, or the missing image when there is no normal one either
                    try {
                        System.Windows.Application.GetResourceStream(resUri).Stream.Dispose();
                    } catch (System.IO.IOException) {
                        resUri = new Uri("pack://application:,,,/DYMO.Application.Windows;component/Resources/Images/missingimage.png");
                    }
                }
            }
            return new BitmapImage(resUri);
        }
    }
}

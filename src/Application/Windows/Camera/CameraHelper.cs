/*
 * Wraps a single WebCameraControl, created with the helper, to list capture devices by name, start
 * and stop capture, and grab the current frame as a Base64-encoded BMP. GetCameraView hands out
 * that same control, so the view a caller shows and the frames captured come from one instance.
 */
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using WebEye.Controls.Wpf;

namespace DYMO.Application.Windows.Camera
{
    [DYMOExport(typeof(ICameraHelper), false)]
    public class CameraHelper : ICameraHelper
    {
        private WebCameraControl _webCamControl;

        public CameraHelper()
        {
            _webCamControl = new WebCameraControl();
        }

        public IEnumerable<string> GetCameraDevices()
        {
            return _webCamControl.GetVideoCaptureDevices().Select(p => p.Name);
        }

        public object GetCameraView()
        {
            return _webCamControl;
        }

        public void Start(string name)
        {
            // First throws InvalidOperationException when no device has this name. If several
            // devices share a name, the first one listed is used.
            WebCameraId id = _webCamControl.GetVideoCaptureDevices().Where(p => p.Name == name).First();
            _webCamControl.StartCapture(id);
        }

        public void Stop()
        {
            // Stop does nothing when no capture is running, so it can be called repeatedly.
            if (_webCamControl.IsCapturing)
            {
                _webCamControl.StopCapture();
            }
        }

        /// <summary>
        /// Returns null when the camera is not capturing. An empty or null path skips the file
        /// save, and the Base64 string always encodes BMP bytes, whatever format the file gets.
        /// </summary>
        public string GetBase64Image(string imageFilePath = "")
        {
            string bitmapString = null;
            if (_webCamControl.IsCapturing)
            {
                // The bitmap comes from the camera control and is disposed here after both saves,
                // or when either throws.
                using (Bitmap bitmap = _webCamControl.GetCurrentImage())
                {
                    if (!String.IsNullOrEmpty(imageFilePath))
                    {
                        bitmap.Save(imageFilePath);
                    }

                    using (MemoryStream m = new MemoryStream())
                    {
                        bitmap.Save(m, ImageFormat.Bmp);
                        bitmapString = Convert.ToBase64String(m.ToArray());
                    }
                }
            }

            return bitmapString;
        }
    }
}

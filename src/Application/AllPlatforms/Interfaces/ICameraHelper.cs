using System.Collections.Generic;

namespace DYMO.Application.AllPlatforms.Interfaces
{
	/// <summary>
	/// Takes pictures with a camera attached to the computer.
	/// </summary>
	public interface ICameraHelper
	{
		/// <summary>
		/// The names of the cameras found.
		/// </summary>
		IEnumerable<string> GetCameraDevices();

		/// <summary>
		/// The control that shows what the camera sees.
		/// </summary>
		object GetCameraView();

		/// <summary>
		/// Starts capturing with the camera of that name.
		/// </summary>
		void Start(string name);

		void Stop();

		/// <summary>
		/// The current frame as Base64 text, also saved to imageFilePath when one is given; null
		/// when no capture is running.
		/// </summary>
		string GetBase64Image(string imageFilePath = "");
	}
}

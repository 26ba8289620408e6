/*
 * Steps ZoomService's level in and out with IncrementZoom. It checks the values reached, a
 * ZoomLevel change notification for each step, and clamping at 0.25 and 4.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using Xunit;

namespace DYMO.Core.Tests
{
	public class ZoomServiceTests
	{
		[Fact]
		public void IncrementZoomStepsTheLevelWithinItsBoundsAndTellsOfEachChange()
		{
			ZoomService zoom = new ZoomService();
			List<string> changes = new List<string>();
			zoom.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

			zoom.IncrementZoom(EZoomDirection.In);
			Assert.Equal(1.25, zoom.ZoomLevel);
			zoom.IncrementZoom(EZoomDirection.Out);
			zoom.IncrementZoom(EZoomDirection.Out);
			// One step in from the start gives 1.25 and two steps out give 0.8, which is compared
			// to six decimal places.
			Assert.Equal(0.8, zoom.ZoomLevel, 6);
			Assert.Equal(new[] { "ZoomLevel", "ZoomLevel", "ZoomLevel" }, changes);

			for (int i = 0; i < 20; i++)
			{
				zoom.IncrementZoom(EZoomDirection.Out);
			}
			Assert.Equal(0.25, zoom.ZoomLevel);
			for (int i = 0; i < 20; i++)
			{
				zoom.IncrementZoom(EZoomDirection.In);
			}
			Assert.Equal(4, zoom.ZoomLevel);
		}
	}
}

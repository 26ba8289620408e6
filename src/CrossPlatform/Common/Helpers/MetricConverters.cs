namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Conversions between inches and metric units.
	/// </summary>
	public static class MetricConverters
	{
		private const float CM_PER_INCH = 2.54f;

		/// <summary>
		/// The length in centimetres of the given inches: 1 gives 2.54.
		/// </summary>
		public static float CMFromInches(float inches)
		{
			return inches * CM_PER_INCH;
		}
	}
}

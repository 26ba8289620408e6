namespace DYMO.LabelAPI
{
	/// <summary>
	/// A width and a height, in the unit of its use (inches in a layout, pixels in a renderer).
	/// </summary>
	public struct DYMOSize
	{
		public DYMOSize(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public float Width { get; }

		public float Height { get; }
	}

	public struct DYMOPoint
	{
		public DYMOPoint(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float X { get; }

		public float Y { get; }
	}

	public struct DYMORect
	{
		public DYMORect(float x, float y, DYMOSize size)
		{
			X = x;
			Y = y;
			Size = size;
		}

		public float X { get; }

		public float Y { get; }

		public DYMOSize Size { get; }

		/// <summary>
		/// Scales the origin and the size, e.g. by a zoom level.
		/// </summary>
		public static DYMORect operator *(DYMORect rect, float factor)
		{
			return new DYMORect(rect.X * factor, rect.Y * factor, new DYMOSize(rect.Size.Width * factor, rect.Size.Height * factor));
		}
	}

	/// <summary>
	/// Where a label object lies on the label, in inches from the label's top left corner.
	/// </summary>
	public class LabelObjectLayout
	{
		public LabelObjectLayout(float x, float y, float width, float height)
		{
			OriginLocation = new DYMOPoint(x, y);
			Size = new DYMOSize(width, height);
		}

		public DYMOPoint OriginLocation { get; }

		public DYMOSize Size { get; }

		public DYMORect Rect
		{
			get { return new DYMORect(OriginLocation.X, OriginLocation.Y, Size); }
		}
	}
}

/*
 * Draws a ruler strip in inches or centimeters along one edge. It measures itself RULER_SIZE deep,
 * and OnRender lays out numbered units one after another from StartOffset until it passes the
 * control's length, adding inch quarter ticks, a half tick and a line for each matching Chip from
 * ChipTarget. Every property is registered with AffectsRender, so any change redraws the strip.
 * ChipTarget's ChipsChanged event also forces a redraw through Ruler_ChipsChanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI;
using Brushes = System.Windows.Media.Brushes;

namespace DYMO.Application.Windows.Controls
{
	public class Ruler : Control
	{
		/// <summary>
		/// Depth of the strip across its orientation, in device-independent units; MARKING_SIZE is
		/// the pen thickness for ticks and chip lines.
		/// </summary>
		private const int RULER_SIZE = 20;
		private const int MARKING_SIZE = 1;
		/// <summary>
		/// Tick-length fractions of the ruler depth: the half tick ends at HALF_SIZE, the quarter
		/// ticks at QUARTER_SIZE. As offsets within a unit, HALF_SIZE places the quarter ticks.
		/// </summary>
		private const double HALF_SIZE = 0.25;
		private const double QUARTER_SIZE = 0.5;
		private const double CM_TO_IN_RATIO = 0.3937;

		#region Dependency Properties

		/// <summary>
		/// Inches by default. Only Inches draws the quarter and three-quarter ticks, and only
		/// Centimeters changes the spacing, so any other value is spaced like inches.
		/// </summary>
		public static readonly DependencyProperty UnitsProperty =
			DependencyProperty.Register("Units", // Name of the property
			typeof(EMeasurementType), // A value-type which can be used to set the property
			typeof(Ruler), // The class to which you are adding the property
			new FrameworkPropertyMetadata(EMeasurementType.Inches, FrameworkPropertyMetadataOptions.AffectsRender));

		public EMeasurementType Units
		{
			get
			{
				return (EMeasurementType)GetValue(Ruler.UnitsProperty);
			}

			set
			{
				SetValue(Ruler.UnitsProperty, value);
			}
		}

		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Ruler),
			new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender));

		public Orientation Orientation
		{
			get
			{
				return (Orientation)GetValue(Ruler.OrientationProperty);
			}

			set
			{
				SetValue(Ruler.OrientationProperty, value);
			}
		}

		public static readonly DependencyProperty MarkingColorProperty =
			DependencyProperty.Register("MarkingColor", typeof(Brush), typeof(Ruler),
			new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

		public Brush MarkingColor
		{
			get
			{
				return (Brush)GetValue(Ruler.MarkingColorProperty);
			}

			set
			{
				SetValue(Ruler.MarkingColorProperty, value);
			}
		}

		/// <summary>
		/// Position of tick 0 along the ruler's axis; numbering starts at 0 there, so a negative
		/// offset puts the early ticks outside the control.
		/// </summary>
		public static readonly DependencyProperty StartOffsetProperty =
			DependencyProperty.Register("StartOffset", typeof(double), typeof(Ruler),
			new FrameworkPropertyMetadata(((double)0), FrameworkPropertyMetadataOptions.AffectsRender));

		public double StartOffset
		{
			get
			{
				return (double)GetValue(Ruler.StartOffsetProperty);
			}

			set
			{
				SetValue(Ruler.StartOffsetProperty, value);
			}
		}

		public static readonly DependencyProperty ChipTargetProperty =
			DependencyProperty.Register("ChipTarget", typeof(IChippable), typeof(Ruler),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnChipTargetChanged));

		public IChippable ChipTarget
		{
			get
			{
				return (IChippable)GetValue(Ruler.ChipTargetProperty);
			}

			set
			{
				SetValue(Ruler.ChipTargetProperty, value); ;
			}
		}

		/// <summary>
		/// Moves the ChipsChanged subscription from the old target to the new one, so a replaced
		/// target no longer redraws this ruler; the swap itself redraws through AffectsRender.
		/// </summary>
		private static void OnChipTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			Ruler ruler = obj as Ruler;
			if (args.OldValue != null)
				(args.OldValue as IChippable).ChipsChanged -= ruler.Ruler_ChipsChanged;

			if (args.NewValue != null)
				(args.NewValue as IChippable).ChipsChanged += ruler.Ruler_ChipsChanged;
		}

		private void Ruler_ChipsChanged(object sender, EventArgs e)
		{
			InvalidateVisual();
		}

		public static readonly DependencyProperty ScaleFactorProperty =
			DependencyProperty.Register("ScaleFactor", typeof(float), typeof(Ruler),
			new FrameworkPropertyMetadata(((float)1), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Multiplies the spacing after the unit is chosen; a value of 2 draws each inch or
		/// centimeter twice as far apart.
		/// </summary>
		public float ScaleFactor
		{
			get
			{
				return (float)GetValue(Ruler.ScaleFactorProperty);
			}

			set
			{
				SetValue(Ruler.ScaleFactorProperty, value);
			}
		}

		#endregion Dependency Properties

		#region Protected Methods

		/// <summary>
		/// Keeps the length from the base measure and fixes the depth at RULER_SIZE, as width or
		/// height depending on Orientation.
		/// </summary>
		protected override Size MeasureOverride(Size constraint)
		{
			Size desiredSize = base.MeasureOverride(constraint);

			if (Orientation == Orientation.Horizontal)
				desiredSize = new Size(desiredSize.Width, RULER_SIZE);
			else
				desiredSize = new Size(RULER_SIZE, desiredSize.Height);

			return desiredSize;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			// The helper's pixel count for one inch, with a default Resolution, is the base
			// spacing.
			float scaledPixelFromInch = WindowsResolutionHelper.ToScaledPixelFromInches(1, new Resolution());
			float measurementUnit = scaledPixelFromInch;

			if (Units == EMeasurementType.Centimeters)
				measurementUnit = scaledPixelFromInch / MetricConverters.CMFromInches(1);

			measurementUnit *= ScaleFactor;

			// Worked example: a 96-pixel unit puts the quarter tick at 24, the half tick at 48 and
			// the three-quarter tick at 72 past each unit's start.
			double quarterMarkingSize = measurementUnit * HALF_SIZE;
			double halfMarkingSize = measurementUnit * QUARTER_SIZE;
			double threeQuarterMarkingSize = measurementUnit * 0.75;

			double currentOffset = StartOffset;
			int rulerUnit = 0;
			Pen markingPen = new Pen(MarkingColor, MARKING_SIZE);
			Typeface markingFont = new Typeface("Arial");

			if (Orientation == Orientation.Horizontal)
			{
				drawingContext.DrawLine(markingPen, new Point(0, ActualHeight), new Point(ActualWidth, ActualHeight));
				drawingContext.DrawLine(markingPen, new Point(0, 0), new Point(ActualWidth, 0));

				// Each pass draws one unit: a full-depth line at its start, its shorter ticks, its
				// number and the chip lines, then advances; the <= keeps a tick that lands exactly
				// on the far edge.
				while (currentOffset <= ActualWidth)
				{
					drawingContext.DrawLine(markingPen, new Point(currentOffset, 0), new Point(currentOffset, ActualHeight));

					if (Units == EMeasurementType.Inches)
					{
						// With a height of 20, the quarter ticks run from y 20 up to 10, and the
						// half tick below runs up to 5.
						drawingContext.DrawLine(markingPen, new Point(currentOffset + quarterMarkingSize, ActualHeight), new Point(currentOffset + quarterMarkingSize, ActualHeight * QUARTER_SIZE));
						drawingContext.DrawLine(markingPen, new Point(currentOffset + threeQuarterMarkingSize, ActualHeight), new Point(currentOffset + threeQuarterMarkingSize, ActualHeight * QUARTER_SIZE));
					}

					drawingContext.DrawLine(markingPen, new Point(currentOffset + halfMarkingSize, ActualHeight), new Point(currentOffset + halfMarkingSize, ActualHeight * HALF_SIZE));

					FormattedText unitNumber = new FormattedText(rulerUnit.ToString(), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, markingFont, 10, markingPen.Brush);
					// The number sits 3 units right of and below the unit's start line, at size 10
					// in the marking brush.
					drawingContext.DrawText(unitNumber, new Point(currentOffset + 3, 3));

					if (ChipTarget != null)
					{
						foreach (Chip chip in ChipTarget.Chips.Where(p => p.Orientation == Orientation.Horizontal))
						{
							// Chip.Location is a screen coordinate; PointFromScreen maps it into
							// this control, and only the resulting X is used, for Horizontal
							// chips.
							Point chipLocation = PointFromScreen(new Point(chip.Location, 0));
							Pen chipPen = new Pen(new SolidColorBrush(chip.Color), MARKING_SIZE);
							drawingContext.DrawLine(chipPen, new Point(chipLocation.X, 0), new Point(chipLocation.X, ActualHeight));
						}
					}

					currentOffset += measurementUnit;
					rulerUnit++;
				}
			}
			else
			{
				drawingContext.DrawLine(markingPen, new Point(ActualWidth, 0), new Point(ActualWidth, ActualHeight));
				drawingContext.DrawLine(markingPen, new Point(0, 0), new Point(0, ActualHeight));

				while (currentOffset <= ActualHeight)
				{
					// The vertical layout mirrors the horizontal one with x and y swapped: ticks
					// start at the right edge and reach inward.
					drawingContext.DrawLine(markingPen, new Point(0, currentOffset), new Point(ActualWidth, currentOffset));

					if (Units == EMeasurementType.Inches)
					{
						drawingContext.DrawLine(markingPen, new Point(ActualWidth, currentOffset + quarterMarkingSize), new Point(ActualWidth * QUARTER_SIZE, currentOffset + quarterMarkingSize));
						drawingContext.DrawLine(markingPen, new Point(ActualWidth, currentOffset + threeQuarterMarkingSize), new Point(ActualWidth * QUARTER_SIZE, currentOffset + threeQuarterMarkingSize));
					}

					drawingContext.DrawLine(markingPen, new Point(ActualWidth, currentOffset + halfMarkingSize), new Point(ActualWidth * HALF_SIZE, currentOffset + halfMarkingSize));

					FormattedText unitNumber = new FormattedText(rulerUnit.ToString(), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, markingFont, 10, markingPen.Brush);
					// Rotating 270 degrees about (3, offset + 3) and starting the text its own
					// width to the left makes the number read bottom to top, spanning offset + 3 +
					// width up to offset + 3, just under the unit line; Pop removes the rotation
					// before the chips are drawn.
					drawingContext.PushTransform(new RotateTransform(270, 3, currentOffset + 3));
					drawingContext.DrawText(unitNumber, new Point(3 - unitNumber.Width, currentOffset + 3));
					drawingContext.Pop();

					if (ChipTarget != null)
					{
						foreach (Chip chip in ChipTarget.Chips.Where(p => p.Orientation == Orientation.Vertical))
						{
							Point chipLocation = PointFromScreen(new Point(0, chip.Location));
							Pen chipPen = new Pen(new SolidColorBrush(chip.Color), MARKING_SIZE);
							drawingContext.DrawLine(chipPen, new Point(0, chipLocation.Y), new Point(ActualWidth, chipLocation.Y));
						}
					}

					currentOffset += measurementUnit;
					rulerUnit++;
				}
			}
		}

		#endregion Protected Methods
	}
}

/*
 * Lets the user drag with the left mouse button over a scroll viewer to draw a translucent
 * rectangle, then raises SelectItemsEventArgs carrying that rectangle on the content element when
 * the button is released. Button-down puts a SelectionAdorner on the viewer's adorner layer, binds
 * its colour to the viewer's SelectionColor and records the start point. Each move sets the
 * adorner's end point, which redraws it, and button-up raises the event and removes the adorner.
 * The adorner field is the only state the three handlers share.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DYMO.Application.Windows.AttachedProperties;

namespace DYMO.Application.Windows.Controls
{
	/// <summary>
	/// Draw rectangle by mouse grag so that all selectable items intersectiong with rectangle is marked for selection
	/// </summary>
	public class SelectionScrollView : ScrollViewer
	{
		/// <summary>
		/// The default is black at alpha 75 of 255, so content stays visible under the rectangle.
		/// </summary>
		public static readonly DependencyProperty SelectionColorProperty = DependencyProperty.Register("SelectionColor", typeof(Color), typeof(SelectionScrollView), new FrameworkPropertyMetadata(Color.FromArgb(75, 0, 0, 0)));

		public Color SelectionColor
		{
			get { return (Color)GetValue(SelectionColorProperty); }
			set { SetValue(SelectionColorProperty, value); }
		}

		/// <summary>
		/// Non-null only between a button-down and the following button-up seen by this viewer.
		/// </summary>
		SelectionAdorner _selectionAdorner = null;

		public SelectionScrollView()
		{
			this.ClipToBounds = true;
		}

		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);
			// Handled is reset after the base call so the tunnelling event still reaches the
			// content's own handlers.
			e.Handled = false;
			// A release outside the viewer never arrives here, so that drag's rectangle goes now.
			if (_selectionAdorner != null)
				AdornerLayer.GetAdornerLayer(this).Remove(_selectionAdorner);
			_selectionAdorner = new SelectionAdorner(this);
			// A binding rather than a copied value, so later changes to the viewer's
			// SelectionColor recolour a rectangle already on screen.
			_selectionAdorner.SetBinding(SelectionAdorner.SelectionColorProperty, new Binding("SelectionColor")
			{
				Source = this
			});
			// DestPoint stays null until the first move, so a plain click draws nothing.
			_selectionAdorner.SourcePoint = e.GetPosition(this);
			AdornerLayer.GetAdornerLayer(this).Add(_selectionAdorner);
		}

		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);
			e.Handled = false;
			if (_selectionAdorner != null)
			{
				// The end point is in viewer coordinates; AffectsRender on DestPoint triggers the
				// redraw.
				_selectionAdorner.DestPoint = e.GetPosition(this);
			}
		}

		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonUp(e);
			e.Handled = false;
			if (_selectionAdorner != null)
			{
				// A click with no movement leaves DestPoint null, so no selection event is raised
				// for it.
				if (_selectionAdorner.SourcePoint != null)
				{
					if (_selectionAdorner.DestPoint != null)
					{
						if (this.Content is UIElement)
						{
							var element = this.Content as UIElement;
							// Rect built from two corners normalises the direction, e.g. dragging
							// from (50,40) to (10,10) gives X=10, Y=10, width 40, height 30.
							var rect = new Rect(_selectionAdorner.SourcePoint.Value, _selectionAdorner.DestPoint.Value);
							element.RaiseEvent(new SelectItemsEventArgs(rect, this));
						}
					}
				}
			}
			if (_selectionAdorner != null)
			{
				// Clearing the field also stops later mouse moves from moving a removed adorner.
				AdornerLayer.GetAdornerLayer(this).Remove(_selectionAdorner);
				_selectionAdorner = null;
			}
		}

		/// <summary>
		/// Draw selection rectangle
		/// </summary>
		public class SelectionAdorner : Adorner
		{
			/// <summary>
			/// Both points default to null and re-render the adorner whenever they change.
			/// </summary>
			public static readonly DependencyProperty SourcePointProperty = DependencyProperty.Register("SourcePoint", typeof(Point?), typeof(SelectionAdorner), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
			public static readonly DependencyProperty DestPointProperty = DependencyProperty.Register("DestPoint", typeof(Point?), typeof(SelectionAdorner), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
			public static readonly DependencyProperty SelectionColorProperty = DependencyProperty.Register("SelectionColor", typeof(Color), typeof(SelectionAdorner), new FrameworkPropertyMetadata(Color.FromArgb(75, 0, 0, 0), FrameworkPropertyMetadataOptions.AffectsRender));

			public Point? SourcePoint
			{
				get { return (Point?)GetValue(SourcePointProperty); }
				set { SetValue(SourcePointProperty, value); }
			}
			public Point? DestPoint
			{
				get { return (Point?)GetValue(DestPointProperty); }
				set { SetValue(DestPointProperty, value); }
			}

			public Color SelectionColor
			{
				get { return (Color)GetValue(SelectionColorProperty); }
				set { SetValue(SelectionColorProperty, value); }
			}

			public SelectionAdorner(UIElement adornedElement)
				: base(adornedElement)
			{

			}

			protected override void OnRender(DrawingContext drawingContext)
			{
				base.OnRender(drawingContext);
				if (this.SourcePoint != null)
				{
					if (this.DestPoint != null)
					{
						// The pen is null, so the rectangle is filled without an outline; a new
						// brush is made on each render.
						drawingContext.DrawRectangle(new SolidColorBrush(this.SelectionColor), null, new Rect(this.SourcePoint.Value, this.DestPoint.Value));
					}
				}
			}
		}
	}
}

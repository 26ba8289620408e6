/*
 * Lays children out left to right in rows. A new row starts when the next child would overflow the
 * available width, and each row is aligned horizontally by HorizontalContentAlignment.
 * MeasureOverride and ArrangeOverride walk the children in the same order with the same
 * line-breaking rule: the first totals the panel size, the second places rows through ArrangeLine.
 * The two break rules must stay identical. A child wider than the available width always gets a
 * row of its own.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.Application.Windows.Controls {
    public class AlignableWrapPanel : Panel {
        /// <summary>
        /// Only arrangement is redone on change, since alignment shifts rows sideways without
        /// changing where they break.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
            DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment),
            typeof(AlignableWrapPanel), new FrameworkPropertyMetadata(HorizontalAlignment.Left,
            FrameworkPropertyMetadataOptions.AffectsArrange));

        public HorizontalAlignment HorizontalContentAlignment {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        /// <summary>
        /// Each child is measured against the full constraint. Worked example: width 100, children
        /// 40x10, 50x20, 30x15, 120x25. Row one grows to 90x20. Then 30 overflows, giving panel
        /// 90x20 with a new row of 30x15. Then 120 overflows, giving panel 90x35, and since 120 is
        /// itself oversized it adds its own row, giving 120x60. The trailing row is empty, so the
        /// result is 120x60.
        /// </summary>
        protected override Size MeasureOverride(Size constraint) {
            Size curLineSize = new Size();
            Size panelSize = new Size();
            foreach (UIElement element in this.InternalChildren) {
                element.Measure(constraint);
                Size elementSize = element.DesiredSize;

                // The test is strictly greater, so a child that exactly fills the remaining width
                // stays on the current row. With an infinite width constraint no row ever breaks.
                if (curLineSize.Width + elementSize.Width > constraint.Width) //need to switch to another line
                {
                    panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
                    panelSize.Height += curLineSize.Height;
                    curLineSize = elementSize;

                    if (elementSize.Width > constraint.Width) //the element is wider then the constraint - give it a separate line                    
                    {
                        panelSize.Width = Math.Max(elementSize.Width, panelSize.Width);
                        panelSize.Height += elementSize.Height;
                        // Resetting to an empty row makes the next child open a fresh row instead
                        // of sharing the oversized child's row.
                        curLineSize = new Size();
                    }
                } else //continue to accumulate a line
                  {
                    curLineSize.Width += elementSize.Width;
                    curLineSize.Height = Math.Max(elementSize.Height, curLineSize.Height);
                }
            }

            //the last line size, if any need to be added            
            panelSize.Width = Math.Max(curLineSize.Width, panelSize.Width);
            // Adds the trailing row; with no children the result is 0x0.
            panelSize.Height += curLineSize.Height;
            return panelSize;
        }

        /// <summary>
        /// Repeats the measuring walk using each child's DesiredSize against the final width.
        /// Returns the full bounds, so the panel claims all the space offered.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds) {
            int firstInLine = 0;
            Size curLineSize = new Size();
            double accumulatedHeight = 0;
            UIElementCollection elements = this.InternalChildren;

            for (int i = 0; i < elements.Count; i++) {
                Size elementSize = elements[i].DesiredSize;
                if (curLineSize.Width + elementSize.Width > arrangeBounds.Width) //need to switch to another line
                {
                    // Places the row collected so far, children firstInLine through i-1. When the
                    // very first child is oversized, this range is empty and nothing is placed.
                    ArrangeLine(accumulatedHeight, curLineSize, arrangeBounds.Width, firstInLine, i);

                    accumulatedHeight += curLineSize.Height;
                    curLineSize = elementSize;

                    if (elementSize.Width > arrangeBounds.Width) //the element is wider then the constraint - give it a separate line                    
                    {
                        //switch to next line which only contain one element
                        ArrangeLine(accumulatedHeight, elementSize, arrangeBounds.Width, i, i + 1);

                        accumulatedHeight += elementSize.Height;
                        curLineSize = new Size();
                        // Skipping past the oversized child leaves firstInLine equal to Count when
                        // that child was last, so the final check adds no empty row.
                        firstInLine = i + 1;
                    } else {
                        firstInLine = i;
                    }
                } else //continue to accumulate a line
                  {
                    curLineSize.Width += elementSize.Width;
                    curLineSize.Height = Math.Max(elementSize.Height, curLineSize.Height);
                }
            }

            //arrange the last line, if any
            if (firstInLine < elements.Count)
                ArrangeLine(accumulatedHeight, curLineSize, arrangeBounds.Width, firstInLine, elements.Count);

            return arrangeBounds;
        }

        /// <summary>
        /// A row starts at x=0 for Left and Stretch, and is centered or right-aligned otherwise.
        /// For example, a 90-wide row in 100 starts at 5 for Center and at 10 for Right. Each child
        /// gets its desired width and the full row height, so shorter children sit in a taller
        /// slot. An oversized row gives a negative x for Center or Right.
        /// </summary>
        private void ArrangeLine(double y, Size lineSize, double boundsWidth, int start, int end) {
            double x = 0;
            if (this.HorizontalContentAlignment == HorizontalAlignment.Center) x = (boundsWidth - lineSize.Width) / 2;
            else if (this.HorizontalContentAlignment == HorizontalAlignment.Right) x = (boundsWidth - lineSize.Width);
            UIElementCollection elements = this.InternalChildren;
            for (int i = start; i < end; i++) {
                UIElement element = elements[i];
                element.Arrange(new Rect(x, y, element.DesiredSize.Width, lineSize.Height));
                x += element.DesiredSize.Width;
            }
        }
    }
}

/*
 * Holds a position as line, span and character indices, with value equality and an ordering that
 * compares line first, then span, then character. Equal locations always hash alike because the
 * hash mixes the same three fields.
 */
using System;

namespace DYMO.Application.Windows.Controls
{
    public class SelectedTextLocation
    {
        public int LineNumber { get; set; }
        public int SpanNumber { get; set; }
        public int CharacterNumber { get; set; }

        public override bool Equals(object obj)
        {
            var loc = obj as SelectedTextLocation;
            if (loc == null)
                return false;
            if (this.LineNumber == loc.LineNumber && this.SpanNumber == loc.SpanNumber 
                && this.CharacterNumber == loc.CharacterNumber)
                return true;
            else
                return false;
        }

        public override int GetHashCode()
        {
            return (LineNumber * 31 + SpanNumber) * 31 + CharacterNumber;
        }

        /// <summary>
        /// Strictly greater: the first differing field decides, and fully equal locations return
        /// false.
        /// </summary>
        public static bool operator >(SelectedTextLocation l1, SelectedTextLocation l2)
        {
            if (l1.LineNumber > l2.LineNumber)
                return true;
            if (l1.LineNumber < l2.LineNumber)
                return false;
            if (l1.SpanNumber > l2.SpanNumber)
                return true;
            if (l1.SpanNumber < l2.SpanNumber)
                return false;
            if (l1.CharacterNumber > l2.CharacterNumber)
                return true;
            return false;
        }

        /// <summary>
        /// True when not equal and not greater, e.g. (1,0,5) &lt; (1,0,7) is true while (1,0,7)
        /// &lt; (1,0,7) is false.
        /// </summary>
        public static bool operator <(SelectedTextLocation l1, SelectedTextLocation l2)
        {
            if (l1.Equals(l2))
                return false;
            return !(l1 > l2);
        }
    }
}

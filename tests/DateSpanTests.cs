/*
 * Checks DateSpan's operations on time spans: pairwise Union, Intersect and Subtract, the
 * constructor's order check, and the two list merges UnionSpanLists and UnionSpans. Span builds a
 * span of whole hours on one day. Show prints spans as day/hour pairs so that a whole result list
 * compares as one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.RISr2.Lib.util;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class DateSpanTests
    {
        private static DateSpan Span(int startHour, int endHour, int day = 14)
        {
            return new DateSpan(new DateTime(2026, 12, day, startHour, 0, 0), new DateTime(2026, 12, day, endHour, 0, 0));
        }

        private static string Show(IEnumerable<DateSpan> spans)
        {
            return string.Join(" ", spans.Select(s => s.Start.ToString("dd/HH") + "-" + s.End.ToString("dd/HH")));
        }

        [Fact]
        public void Union_MergesOverlappingAndTouchingSpans()
        {
            // Spans that overlap or touch merge into one, in either order. A gap, or a null other
            // span, gives null.
            Assert.Equal(Span(8, 12), Span(8, 10).Union(Span(9, 12)));
            Assert.Equal(Span(8, 12), Span(10, 12).Union(Span(8, 10)));
            Assert.Null(Span(8, 9).Union(Span(10, 12)));
            Assert.Null(Span(8, 9).Union(null));
        }

        [Fact]
        public void Intersect_GivesTheSharedPart()
        {
            Assert.Equal(Span(9, 10), Span(8, 10).Intersect(Span(9, 12)));
            // Spans that only touch intersect in a zero-length span at the shared hour, not in
            // null.
            Assert.Equal(Span(10, 10), Span(8, 10).Intersect(Span(10, 12)));
            Assert.Null(Span(8, 9).Intersect(Span(10, 12)));
        }

        [Fact]
        public void Subtract_CutsOutTheOtherSpan()
        {
            // Cutting from the middle leaves two pieces, an overlap at one end trims that end, and
            // a span with no overlap comes back whole. A span that covers it all leaves null
            // rather than an empty list.
            Assert.Equal("14/08-14/09 14/10-14/12", Show(Span(8, 12).Subtract(Span(9, 10))));
            Assert.Equal("14/10-14/12", Show(Span(8, 12).Subtract(Span(7, 10))));
            Assert.Equal("14/08-14/10", Show(Span(8, 12).Subtract(Span(10, 13))));
            Assert.Equal("14/08-14/09", Show(Span(8, 9).Subtract(Span(10, 13))));
            Assert.Null(Span(8, 12).Subtract(Span(7, 13)));
        }

        [Fact]
        public void Constructor_RejectsAnEndBeforeTheStart()
        {
            Assert.Throws<ArgumentException>(() => Span(12, 8));
            // CreateSpanWithMinMax orders the two times itself, so swapped arguments give the 8 to
            // 12 span instead of throwing.
            Assert.Equal(Span(8, 12), DateSpan.CreateSpanWithMinMax(new DateTime(2026, 12, 14, 12, 0, 0), new DateTime(2026, 12, 14, 8, 0, 0)));
        }

        [Fact]
        public void UnionSpanLists_MergesOverlapsAndKeepsTheRestInOrder()
        {
            List<DateSpan> a = new List<DateSpan> { Span(8, 10) };
            List<DateSpan> b = new List<DateSpan> { Span(9, 11), Span(12, 13) };
            // 8–10 and 9–11 overlap into 8–11, and 12–13 follows unchanged.
            Assert.Equal("14/08-14/11 14/12-14/13", Show(DateSpan.UnionSpanLists(a, b)));
            Assert.Equal("14/08-14/11 14/14-14/16", Show(DateSpan.UnionSpanLists(new List<DateSpan> { Span(8, 10), Span(14, 16) }, new List<DateSpan> { Span(9, 11) })));
            // The result is ordered by start even when the second list's span comes first: 8–9
            // leads, and 14–16 joins 15–17 into 14–17.
            Assert.Equal("14/08-14/09 14/14-14/17", Show(DateSpan.UnionSpanLists(new List<DateSpan> { Span(14, 16) }, new List<DateSpan> { Span(8, 9), Span(15, 17) })));
            List<DateSpan> half = new List<DateSpan> { Span(8, 10), new DateSpan(new DateTime(2026, 12, 14, 10, 30, 0), new DateTime(2026, 12, 14, 12, 0, 0)) };
            // One span can join several: 9–11 overlaps both 8–10 and 10:30–12, so all three merge
            // into 8–12.
            Assert.Equal("14/08-14/12 14/20-14/21", Show(DateSpan.UnionSpanLists(half, new List<DateSpan> { Span(9, 11), Span(20, 21) })));
            List<DateSpan> inside = new List<DateSpan> { Span(8, 11), new DateSpan(new DateTime(2026, 12, 14, 12, 0, 0), new DateTime(2026, 12, 14, 13, 30, 0)) };
            // A span inside the merged range adds nothing: 9–10 lies within 8–11, and 13–14
            // stretches 12–13:30 to 14.
            Assert.Equal("14/08-14/11 14/12-14/14", Show(DateSpan.UnionSpanLists(new List<DateSpan> { Span(9, 10), Span(13, 14) }, inside)));
            Assert.Equal("14/08-14/10 14/14-14/18", Show(DateSpan.UnionSpanLists(new List<DateSpan> { Span(8, 10), Span(14, 16) }, new List<DateSpan> { Span(15, 18) })));

            List<DateSpan> one = new List<DateSpan> { Span(8, 9) };
            // When one list is empty or null, the other is returned as the same instance. Two
            // nulls give null.
            Assert.Same(one, DateSpan.UnionSpanLists(one, new List<DateSpan>()));
            Assert.Same(one, DateSpan.UnionSpanLists(null, one));
            Assert.Null(DateSpan.UnionSpanLists(null, null));
        }

        [Fact]
        public void UnionSpans_SweepsByDateAndTime()
        {
            List<DateSpan> a = new List<DateSpan> { Span(8, 10), Span(14, 16) };
            List<DateSpan> b = new List<DateSpan> { Span(9, 11), Span(12, 13) };
            Assert.Equal("14/08-14/11 14/12-14/13 14/14-14/16", Show(DateSpan.UnionSpans(a, b)));

            List<DateSpan> days = DateSpan.UnionSpans(new List<DateSpan> { Span(9, 10, 14) }, new List<DateSpan> { Span(10, 11, 15) });
            // Spans on consecutive days stay apart even though their hours meet at 10.
            Assert.Equal("14/09-14/10 15/10-15/11", Show(days));
            DateSpan night = new DateSpan(new DateTime(2026, 12, 14, 22, 0, 0), new DateTime(2026, 12, 15, 2, 0, 0));
            // A span past midnight merges with an overlapping span on the next day: 22–2 and 1–3
            // give 22 to 3.
            Assert.Equal("14/08-14/09 14/22-15/03", Show(DateSpan.UnionSpans(new List<DateSpan> { night }, new List<DateSpan> { Span(8, 9), Span(1, 3, 15) })));
            // Touching spans merge here as well.
            Assert.Equal("14/08-14/12", Show(DateSpan.UnionSpans(new List<DateSpan> { Span(8, 10) }, new List<DateSpan> { Span(10, 12) })));
        }
    }
}

using System;
using System.Linq;
using System.Collections.Generic;

namespace Velneto.RISr2.Lib.util
{
    /// <summary>
    /// A span whose ends are both inclusive. The constructor requires start &lt;= end, but the
    /// Start and End setters do not check it. CompareTo orders spans by Start only.
    /// </summary>
    public class DateSpan : System.IComparable
    {
        /// <summary>
        /// Absence of a value is represented by null. Every instance built by the only constructor
        /// has HasValue true.
        /// </summary>
        public static DateSpan NoValueDateSpan
        {
            get
            {
                return null;
            }
        }

        public object Tag = null;
        public string Description = null;

        public DateSpan(DateTime pstart, DateTime pend)
        {
            if (pend < pstart)
            {
                // Equal start and end are allowed, giving a zero-length span.
                throw new ArgumentException(pstart.ToString() + " doesn't come before " + pend.ToString());
            }

            start = pstart;
            end = pend;
            hasValue = true;
        }

        public static DateTime Max(DateTime a, DateTime b)
        {
            if (a > b)
            {
                return a;
            }

            return b;
        }

        public DateSpan Union(DateSpan other)
        {
            // A null argument yields null, not this span.
            if (other == null)
            {
                return NoValueDateSpan;
            }

            if (!HasValue)
            {
                return other;
            }

            if (!other.HasValue)
            {
                return this;
            }

            // Spans that only touch, e.g. one ending at 10:00 and one starting at 10:00, count as
            // overlapping and merge. Disjoint spans yield null rather than two spans.
            if (IsOutside(other))
            {
                return NoValueDateSpan;
            }

            DateTime min = other.Start < Start ? other.Start : Start;
            DateTime max = other.End > End ? other.End : End;
            return new DateSpan(min, max);
        }

        //return the intersection of two spans
        public DateSpan Intersect(DateSpan other)
        {
            if (other == null)
            {
                return NoValueDateSpan;
            }

            if (!HasValue)
            {
                return NoValueDateSpan;
            }

            if (!other.HasValue)
            {
                return NoValueDateSpan;
            }

            if (IsOutside(other))
            {
                return NoValueDateSpan;
            }

            // Touching spans give a zero-length span at the shared instant.
            DateTime max = other.Start > Start ? other.Start : Start;
            DateTime min = other.End < End ? other.End : End;
            return new DateSpan(max, min);
        }

        public DateTime Start
        {
            get { return start; }
            set { start = value; }
        }

        public DateTime End
        {
            get { return end; }
            set { end = value; }
        }

        public bool HasValue
        {
            get { return hasValue; }
        }

        public bool IsDateInRange(DateTime aDateToCheck)
        {
            return start <= aDateToCheck && aDateToCheck <= end;
        }

        /**
         * Returns true if completely outside of the other span
         * This isn't the opposite of IsInside (think overlapping sets)
         **/
        private bool IsOutside(DateSpan other)
        {
            // Both ends are inclusive, so a shared endpoint is not outside.
            return other.start > end || other.end < start;
        }

        public override string ToString()
        {
            return string.Format("Start:{0} End:{1}", start, end);
        }

        #region Standard stuff

        public static bool operator ==(DateSpan v1, DateSpan v2)
        {
            // Both sides are cast to object so the null tests use reference equality instead of
            // calling this operator again.
            object lhs = v1;
            object rhs = v2;
            if (lhs == null && rhs == null)
            {
                return true;
            }

            if (lhs == null || rhs == null)
            {
                return false;
            }

            return v1.Equals(v2);
        }

        public static bool operator !=(DateSpan v1, DateSpan v2)
        {
            return !(v1 == v2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (GetType() != obj.GetType()) return false;

            DateSpan rhs = (DateSpan)obj;
            return rhs.end == end && rhs.start == start;
        }

        public override int GetHashCode()
        {
            // OR-ing both hashes keeps equal spans on equal hashes, as Equals requires.
            return start.GetHashCode() | end.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // Null or a non-DateSpan sorts after this. Spans with the same Start compare as 0
            // whatever their End.
            if (obj == null || !(obj is DateSpan)) return -1;
            return start.CompareTo(((DateSpan)obj).start);
        }

        #endregion

        public DateSpan[] Subtract(DateSpan rhs)
        {

            // there's no intersection
            if (Intersect(rhs) == NoValueDateSpan)
            {
                // A null rhs also reaches this branch, because Intersect returns null for it.
                return new DateSpan[] {this}; // Return me ... anything else is a no-op
            }

            // They completely consume us
            if (start >= rhs.start && end <= rhs.end)
            {
                // Returns null, not an empty array, when nothing remains.
                return null;
            }

            // We are completely inside their span
            if (start < rhs.start && end > rhs.end)
            {
                // The pieces keep rhs's boundary instants. E.g. 08:00-12:00 minus 09:00-10:00
                // gives 08:00-09:00 and 10:00-12:00.
                return new DateSpan[] { new DateSpan(start, rhs.start), new DateSpan(rhs.end, end) };
            }

            // They overlap the front of us
            if (start >= rhs.start)
            {
                return new DateSpan[] { new DateSpan(rhs.end, end) };
            }

            // They overlap the back of us
            return new DateSpan[] { new DateSpan(start, rhs.start) };
        }
        /// <summary>
        /// Sets minimum date to the start and maximum date as the end for the span
        /// </summary>
        /// <param name="lhs">Input datetime</param>
        /// <param name="rhs">Input datetime</param>
        public static DateSpan CreateSpanWithMinMax(DateTime lhs, DateTime rhs)
        {
            // Accepts the two dates in either order, e.g. (12:00, 08:00) gives 08:00-12:00.
            if (lhs.CompareTo(rhs) > 0)
            {
                DateTime tmp = rhs;
                rhs = lhs;
                lhs = tmp;
            }
            
            return new DateSpan(lhs, rhs);
        }

        /// <summary>
        /// Combines 2 span lists by merging the dates if overlapping.
        /// </summary>
        public static List<DateSpan> UnionSpanLists(List<DateSpan> listA, List<DateSpan> listB)
        {
            List<DateSpan> unionList = new List<DateSpan>();
            #region Return list
            // A null or empty list returns the other list object itself, not a copy. Two empty
            // lists fall through and give an empty result.
            if (listA == null && listB == null)
            {
                return null;
            }
            else if (listA != null && listB == null)
            {
                return listA;
            }
            else if (listA == null && listB != null)
            {
                return listB;
            }
            else if ((listA != null && listB != null)
                && (listA.Count != 0 && listB.Count == 0))
            {
                return listA;
            }
            else if (listA != null && listB != null
                && listA.Count == 0 && listB.Count != 0)
            {
                return listB;
            }
            #endregion
            //Combining 2 lists
            foreach (DateSpan dsB in listB)
            {
                /**
                 * From resultingList get all the dates that overlapswith the date in listB
                 **/
                List<DateSpan> overlappedDates = new List<DateSpan>();
                foreach (DateSpan dsA in listA)
                {
                    // Each disjoint pair adds the span of A. The repeats are removed by Distinct
                    // at the end.
                    if (dsA.Start > dsB.End || dsA.End < dsB.Start)
                    {
                        //there's no overlap.Don't concern.
                        unionList.Add(dsA);
                    }
                    else
                    {
                        overlappedDates.Add(dsA);
                        if (unionList.Contains(dsA))
                        {
                            unionList.Remove(dsA);
                        }
                    }
                }
                // An unmatched dsB is appended to the caller's listA, so later spans of listB are
                // also compared against it.
                if (overlappedDates.Count == 0)
                {
                    //no dates overlapped.Just add.
                    listA.Add(dsB);
                    unionList.Add(dsB);
                }
                else
                {
                    //process overlapping date
                    if (overlappedDates.Count == 1)
                    {
                        if (overlappedDates[0].Start <= dsB.Start)
                        {
                            if (overlappedDates[0].End >= dsB.End)
                            {
                                //dsB is subset of dsA
                            }
                            else
                            {
                                // This changes the span object held in listA in place, so the
                                // caller's spans change as well.
                                overlappedDates[0].End = dsB.End;
                            }
                        }
                        else
                        {
                            if (overlappedDates[0].End >= dsB.End)
                            {
                                overlappedDates[0].Start = dsB.Start;
                            }
                            else
                            {
                                overlappedDates[0].Start = dsB.Start;
                                overlappedDates[0].End = dsB.End;
                            }
                        }
                        if (!unionList.Contains(overlappedDates[0]))
                        {
                            unionList.Add(overlappedDates[0]);
                        }
                    }
                    if (overlappedDates.Count > 1)
                    {
                        DateTime startDate = dsB.Start;
                        DateTime endDate = dsB.End;
                        //search through all the dates and find the min and max date.
                        foreach (DateSpan od in overlappedDates)
                        {
                            if (od.Start < startDate)
                            {
                                startDate = od.Start;
                            }
                            if (od.End > endDate)
                            {
                                endDate = od.End;
                            }
                        }
                        // The merged span replaces the overlapped spans in listA and the result.
                        listA.RemoveAll(overlappedDates.Contains);
                        unionList.RemoveAll(overlappedDates.Contains);
                        DateSpan merged = new DateSpan(startDate, endDate);
                        listA.Add(merged);
                        unionList.Add(merged);
                    }
                }
            }
            // Distinct compares by Start and End values. The result is then ordered by Start.
            unionList = unionList.Distinct(new DateSpanComparer()).ToList();
            unionList.Sort(compareDateSpansByStartDate);
            return unionList;
        }

        /*
         * This method assumes that the input does not have two overlapped dates
         * and the start of the DateSpan is less than equal to the end
         * for every instance of the DateSpan object
         * 
         * Algorithm:
         * 1.sort the union of the two span lists by date and time, a start before an end at the same instant.
         * 2.for each start date in the sorted list, push it onto a stack
         * 3.perform the following until there is only one element in the stack
         *  a. for each end date encountered, pop() the top element of the stack. 
         *  b. when you encounter another end date, and there is no start day in the stack, 
         *          mark the second date as the end.
         *  c.create a new DateSpan object out of the span of the start date you popped out 
         *          and the end date you encountered
         *  d.assembled all the DateSpan objects you’ve got in the above way to be the 
         *          union of the two span lists
         *   
         *  UserCase Have invalid Data-Not Handled.
         */
        public static List<DateSpan> UnionSpans(List<DateSpan> spanListA, List<DateSpan> spanListB)
        {
            #region For Null and Zero Size lists
            if (spanListA == null && spanListB == null)
            {
                return null;
            }
            else if (spanListA != null && spanListB == null)
            {
                return spanListA;
            }
            else if (spanListA == null && spanListB != null)
            {
                return spanListB;
            }
            else if ((spanListA != null && spanListB != null)
                && (spanListA.Count != 0 && spanListB.Count == 0))
            {
                return spanListA;
            }
            else if (spanListA != null && spanListB != null
                && spanListA.Count == 0 && spanListB.Count != 0)
            {
                return spanListB;
            }
            #endregion
            List<DateSpan> unionSpan = new List<DateSpan>();

            List<SortedDateTime> timeList = new List<SortedDateTime>();
            foreach (DateSpan ds in spanListB)
            {
                SortedDateTime stime = new SortedDateTime();
                SortedDateTime etime = new SortedDateTime();
                stime.time = ds.Start;
                stime.position = SortedDateTime.DateTimePosition.START;
                etime.time = ds.End;
                etime.position = SortedDateTime.DateTimePosition.END;
                timeList.Add(stime);
                timeList.Add(etime);
            }
            foreach (DateSpan dsA in spanListA)
            {
                //populate
                SortedDateTime stimeA = new SortedDateTime();
                SortedDateTime etimeA = new SortedDateTime();
                stimeA.time = dsA.Start;
                stimeA.position = SortedDateTime.DateTimePosition.START;
                etimeA.time = dsA.End;
                etimeA.position = SortedDateTime.DateTimePosition.END;
                timeList.Add(stimeA);
                timeList.Add(etimeA);
            }
            //sort
            timeList.Sort(CompareDateTimeStartFirst);

            // Use the stack
            Stack<DateTime> timesStack = new Stack<DateTime>();
            foreach (SortedDateTime sdt in timeList)
            {
                if (sdt.position == SortedDateTime.DateTimePosition.START)
                {
                    timesStack.Push(sdt.time);
                }
                else
                {
                    //have I encountered any start date ?
                    if (timesStack.Count > 0)
                    {
                        // Only the pop that empties the stack emits a span. It pairs the outermost
                        // start with the current end, and nested starts are discarded.
                        DateTime topElementDate = timesStack.Pop();
                        //if not have more elements pop, then make a datespan
                        if (timesStack.Count == 0)
                        {
                            DateSpan ds = new DateSpan(topElementDate, sdt.time);
                            unionSpan.Add(ds);
                        }
                    }
                    else
                    {
                        // An end met while no start is open throws.
                        throw new Exception("Problem in unioning the lists - trying to pop when stack is empty");
                    }
                }
            }
            return unionSpan;
        }

        #region Internal Utility Method

        /// <summary>
        /// Compare the two datetimes, day included; at the same instant a start comes before an end,
        /// so touching spans merge and a zero-length span opens before it closes.
        /// </summary>
        /// <param name="dateA"> Input datetime </param>
        /// <param name="dateB"> Input datetime </param>
        /// <returns> -1 if dateA earlier than dateB,0 if dateA == dateB,1 otherwise</returns>
        private static int CompareDateTimeStartFirst(SortedDateTime dateA, SortedDateTime dateB)
        {
            // Nulls sort before any non-null entry.
            if (dateA == null)
            {
                if (dateB == null)
                {
                    return 0;
                }
                else
                    return -1;
            }
            else
            {
                if (dateB == null)
                {
                    return 1;
                }
                else if (dateA.time != dateB.time)
                    return dateA.time.CompareTo(dateB.time);
                else
                    return dateA.position.CompareTo(dateB.position);
            }
        }

        private static int compareDateSpansByStartDate(DateSpan dsA, DateSpan dsB)
        {
            if (dsA == null)
            {
                if (dsB == null)
                {
                    return 0;
                }
                else
                    return -1;
            }
            else
            {
                if (dsB == null)
                {
                    return 1;
                }
                else
                    return dsA.Start.CompareTo(dsB.Start);
            }
        }

        #endregion

        #region Private  Attributes

        private DateTime start;
        private DateTime end;
        private readonly bool hasValue;

        #endregion
    }

    /// <summary>
    /// This class serves as the sorting object of the datetime union of the two span lists.
    /// </summary>
    internal class SortedDateTime
    {
        public DateTime time;
        public DateTimePosition position;

        public enum DateTimePosition
        {
            START = 0,
            END = 1
        }
    }

    internal class DateSpanComparer : System.Collections.Generic.IEqualityComparer<DateSpan>
    {
        public bool Equals(DateSpan spanA, DateSpan spanB)
        {
            if (spanA == null)
            {
                if (spanB == null)
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                if (spanB == null)
                {
                    return false;
                }
                else
                    return spanA.Start.Equals(spanB.Start) && spanA.End.Equals(spanB.End);
            }
        }

        /// <summary>
        /// Delegates to DateSpan.GetHashCode, which, like Equals here, depends only on Start and
        /// End.
        /// </summary>
        public int GetHashCode(DateSpan span)
        {
            if (span == null)
            {
                return 0;
            }
            else
                return span.GetHashCode();

        }
    }
}

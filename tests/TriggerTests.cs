/*
 * Checks how weekly and monthly application-server triggers serialise to XML, render display text
 * and compute their first and next run times. Weekly and Monthly fix every setting except the
 * start, so tests using them vary only the start or the previous run. Dates in 2100 keep those
 * results clear of the clock, while the 2000 start checks catching up to now.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml.Linq;
using Velneto.RISr2.Lib.ApplicationServer;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class TriggerTests
    {
        /// <summary>
        /// xUnit creates an instance per test, so every test runs with the invariant culture and
        /// formats the same on any machine.
        /// </summary>
        public TriggerTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        // 5 January 2100 is a Tuesday.
        private static WeeklyAppServTrigger Weekly(DateTime start)
        {
            // Interval 2 with Monday and Thursday: both days run in one week, then a week is
            // skipped.
            return new WeeklyAppServTrigger(start, 2, new[] { DayOfWeek.Monday, DayOfWeek.Thursday });
        }

        private static MonthlyAppServTrigger Monthly(DateTime start)
        {
            // Only days 5 and 20 of January and March run; after 20 March a run wraps to the next
            // January.
            return new MonthlyAppServTrigger(start, new[] { 5, 20 }, new[] { 1, 3 });
        }

        [Fact]
        public void Weekly_XmlAndDisplayString()
        {
            WeeklyAppServTrigger trigger = Weekly(new DateTime(2100, 1, 5, 9, 30, 0));

            XElement root = XDocument.Parse(trigger.ToString()).Root;
            Assert.Equal("Weekly", root.Element("TYPE").Value);
            Assert.Equal(new DateTime(2100, 1, 5, 9, 30, 0), (DateTime)root.Element("TIME"));
            Assert.Equal(2m, (decimal)root.Element("INTERVAL"));
            Assert.Equal("Monday;Thursday", root.Element("DAYS").Value);

            // The start date is printed day first.
            Assert.Equal("At 09:30 every Monday, Thursday every 2 weeks, starting 05/01/2100", trigger.DisplayString());
        }

        [Fact]
        public void Weekly_FirstRuntimeInsideAndOutsideTheSelectedDays()
        {
            // A Tuesday start runs that Thursday, 7 January; a Friday start has no selected day
            // left that week, so it runs Monday 11 January.
            Assert.Equal(new DateTime(2100, 1, 7, 9, 30, 0), Weekly(new DateTime(2100, 1, 5, 9, 30, 0)).EvaluateFirstRuntime());
            Assert.Equal(new DateTime(2100, 1, 11, 9, 30, 0), Weekly(new DateTime(2100, 1, 8, 9, 30, 0)).EvaluateFirstRuntime());
        }

        [Fact]
        public void Weekly_NextRuntimeWithinTheWeekAndAfterTheInterval()
        {
            WeeklyAppServTrigger trigger = Weekly(new DateTime(2100, 1, 5, 9, 30, 0));
            // Monday 11 leads to Thursday 14 in the same week; after Thursday the interval skips
            // the week of 18 January, giving Monday 25.
            Assert.Equal(new DateTime(2100, 1, 14, 9, 30, 0), trigger.EvaluateNextRuntime(new DateTime(2100, 1, 11, 9, 30, 0)));
            Assert.Equal(new DateTime(2100, 1, 25, 9, 30, 0), trigger.EvaluateNextRuntime(new DateTime(2100, 1, 14, 9, 30, 0)));
        }

        [Fact]
        public void Weekly_NextRuntimeStepsOnPastNow()
        {
            // Starting in 2000, the next runtime has to be stepped forward to a Monday at or after
            // now, within one weekly interval.
            WeeklyAppServTrigger trigger = new WeeklyAppServTrigger(new DateTime(2000, 1, 3), 1, new[] { DayOfWeek.Monday });
            DateTime next = trigger.EvaluateNextRuntime(new DateTime(2000, 1, 3));
            Assert.True(next >= DateTime.Now);
            Assert.True(next < DateTime.Now.AddDays(8));
            Assert.Equal(DayOfWeek.Monday, next.DayOfWeek);
        }

        [Fact]
        public void Monthly_XmlAndDisplayString()
        {
            MonthlyAppServTrigger trigger = Monthly(new DateTime(2100, 1, 10, 8, 0, 0));

            XElement root = XDocument.Parse(trigger.ToString()).Root;
            Assert.Equal("Monthly", root.Element("TYPE").Value);
            Assert.Equal(new DateTime(2100, 1, 10, 8, 0, 0), (DateTime)root.Element("TIME"));
            Assert.Equal("5;20", root.Element("DAYS").Value);
            Assert.Equal("1;3", root.Element("MONTHS").Value);

            Assert.Equal("At 08:00 on day 5, 20 of January, March starting 10/01/2100", trigger.DisplayString());
        }

        [Fact]
        public void Monthly_FirstRuntimeInsideAndOutsideTheSelectedDaysAndMonths()
        {
            // Start 10 January gives the 20th; 25 January has no day left and February is not
            // selected, giving 5 March; 10 June is past March, giving 5 January 2101.
            Assert.Equal(new DateTime(2100, 1, 20, 8, 0, 0), Monthly(new DateTime(2100, 1, 10, 8, 0, 0)).EvaluateFirstRuntime());
            Assert.Equal(new DateTime(2100, 3, 5, 8, 0, 0), Monthly(new DateTime(2100, 1, 25, 8, 0, 0)).EvaluateFirstRuntime());
            Assert.Equal(new DateTime(2101, 1, 5, 8, 0, 0), Monthly(new DateTime(2100, 6, 10, 8, 0, 0)).EvaluateFirstRuntime());
        }

        [Fact]
        public void Monthly_NextRuntimeWithinTheMonthAndAcrossMonthsAndYears()
        {
            MonthlyAppServTrigger trigger = Monthly(new DateTime(2100, 1, 5, 8, 0, 0));
            Assert.Equal(new DateTime(2100, 1, 20, 8, 0, 0), trigger.EvaluateNextRuntime(new DateTime(2100, 1, 5, 8, 0, 0)));
            Assert.Equal(new DateTime(2100, 3, 5, 8, 0, 0), trigger.EvaluateNextRuntime(new DateTime(2100, 1, 20, 8, 0, 0)));
            Assert.Equal(new DateTime(2101, 1, 5, 8, 0, 0), trigger.EvaluateNextRuntime(new DateTime(2100, 3, 20, 8, 0, 0)));
        }

        [Fact]
        public void Monthly_LateDayMovesToTheSelectedDayOfAShorterMonth()
        {
            MonthlyAppServTrigger trigger = new MonthlyAppServTrigger(new DateTime(2027, 1, 5, 8, 0, 0), new[] { 5, 31 }, new[] { 1, 2, 3 });
            // February has no 31st, so after 31 January the run falls on the selected 5 February.
            // A leap-day start, 29 February 2028, with only 1 January selected waits for 1 January
            // 2029.
            Assert.Equal(new DateTime(2027, 2, 5, 8, 0, 0), trigger.EvaluateNextRuntime(new DateTime(2027, 1, 31, 8, 0, 0)));
            Assert.Equal(new DateTime(2027, 2, 5, 8, 0, 0), new MonthlyAppServTrigger(new DateTime(2027, 1, 30, 8, 0, 0), new[] { 5 }, new[] { 1, 2 }).EvaluateFirstRuntime());
            Assert.Equal(new DateTime(2029, 1, 1, 8, 0, 0), new MonthlyAppServTrigger(new DateTime(2028, 2, 29, 8, 0, 0), new[] { 1 }, new[] { 1 }).EvaluateFirstRuntime());
        }
    }
}

/*
 * Runs a task on chosen weekdays every Interval weeks. DayOfWeek values run from Sunday (0) to
 * Saturday (6), and subtracting them gives day offsets within a week.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Velneto.RISr2.Lib.ApplicationServer
{
    public class WeeklyAppServTrigger : ScheduleAppServTrigger
    {
        public DayOfWeek[] Days { get; set; }

        public WeeklyAppServTrigger(DateTime time, decimal interval, DayOfWeek[] days) : base(AppServTriggerType.Weekly, time, interval)
        {
            this.Days = days;
        }

        public override string ToString()
        {
            XDocument xmlTrigger = XDocument.Parse(base.ToString());
            xmlTrigger.Root.Add(new XElement("DAYS", string.Join(";", Days.Select(d => d.ToString()).ToArray())));
            return xmlTrigger.ToString();
        }

        public override string DisplayString()
        {
            return "At " + this.Time.ToString("HH:mm") + " every " +
                   string.Join(", ", Days.Select(d => d.ToString()).ToArray()) +
                   " every " + (this.Interval == 1 ? " week," : this.Interval.ToString() + " weeks,") +
                   " starting " + this.Time.ToString("dd/MM/yyyy");
        }

        public override DateTime EvaluateFirstRuntime()
        {
            DateTime dtNextRuntime = DateTime.MinValue;

            DayOfWeek dayOfWeek = Days.FirstOrDefault(d => d >= Time.DayOfWeek);
            if(Days.Any(d => d >= Time.DayOfWeek))
            {
                dtNextRuntime = this.Time.AddDays(dayOfWeek - Time.DayOfWeek);
            }
            else
            {
                // No chosen weekday is on or after the start day, so the run moves a week ahead
                // and then back to the earliest weekday. For example, a Friday start with only
                // Monday gives 7 + (1 − 5) = 3 days, the next Monday.
                dtNextRuntime = this.Time.AddDays(7).AddDays(Days.Min() - Time.DayOfWeek);
            }

            return dtNextRuntime;
        }

        public override DateTime EvaluateNextRuntime(DateTime dtLastRuntime)
        {
            DateTime dtNextRuntime = DateTime.MinValue;

            DayOfWeek dayOfWeek = Days.FirstOrDefault(d => d > dtLastRuntime.DayOfWeek);
            // A weekday later than the last run can never be Sunday (0), so the default value
            // means none was found.
            if (dayOfWeek != default(DayOfWeek))
            {
                dtNextRuntime = dtLastRuntime.AddDays(dayOfWeek - dtLastRuntime.DayOfWeek);
            }
            else
            {
                // The jump skips Interval weeks and then moves back to the earliest chosen
                // weekday. For example, a Wednesday run with Monday and Wednesday chosen and
                // Interval 2 gives 14 + (1 − 3) = 12 days.
                dtNextRuntime = dtLastRuntime.AddDays(double.Parse(this.Interval.ToString()) * 7).AddDays(Days.Min() - dtLastRuntime.DayOfWeek);
            }

            // The search recurses until the result is not earlier than now.
            if (dtNextRuntime < DateTime.Now)
            {
                dtNextRuntime = EvaluateNextRuntime(dtNextRuntime);
            }

            return dtNextRuntime;
        }
    }
}

/*
 * Runs a task on chosen days of chosen months. ToString extends the base trigger's XML,
 * DisplayString builds a readable summary, EvaluateFirstRuntime finds the first run from the start
 * time Time, and EvaluateNextRuntime steps on from a previous run. Days holds day-of-month numbers
 * and Months holds month numbers, both searched in array order.
 */
using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

namespace Velneto.RISr2.Lib.ApplicationServer
{
    public class MonthlyAppServTrigger : BaseAppServTrigger
    {
        public int[] Days { get; set; }

        public int[] Months { get; set; }

        public MonthlyAppServTrigger(DateTime time, int[] days, int[] months) : base(AppServTriggerType.Monthly, time)
        {
            this.Days = days;
            this.Months = months;
        }

        public override string ToString()
        {
            // XDocument.Parse throws if the base text is not XML, so the base class must return
            // XML with a root element for DAYS and MONTHS to be added.
            XDocument xmlTrigger = XDocument.Parse(base.ToString());
            xmlTrigger.Root.Add(new XElement("DAYS", string.Join(";", Days.Select(d => d.ToString()).ToArray())));
            xmlTrigger.Root.Add(new XElement("MONTHS", string.Join(";", Months.Select(m => m.ToString()).ToArray())));
            return xmlTrigger.ToString();
        }

        public override string DisplayString()
        {
            return "At " + this.Time.ToString("HH:mm") + " on day " +
                   string.Join(", ", Days.Select(i => i.ToString()).ToArray()) +
                   " of " + string.Join(", ", Months.Select(i => new DateTimeFormatInfo().GetMonthName(i)).ToArray()) +
                   " starting " + this.Time.ToString("dd/MM/yyyy");
        }

        public override DateTime EvaluateFirstRuntime()
        {
            DateTime dtNextRuntime = DateTime.MinValue;

            // Because days start at 1, a result of 0 from FirstOrDefault means no listed day falls
            // on or after the start day.
            int iDay = Days.FirstOrDefault(d => d >= Time.Day);
            if (iDay != 0 &&
                iDay <= DateTime.DaysInMonth(Time.Year, Time.Month) &&
                Months.Contains(Time.Month))
            {
                // The run stays in the start month and keeps the time of day. For example, a start
                // on 10 June with 15 chosen adds 5 days and gives 15 June.
                dtNextRuntime = Time.AddDays(iDay - Time.Day);
            }
            else
            {
                int iMonth = Months.FirstOrDefault(m => m > Time.Month);
                if (iMonth != 0)
                {
                    // For example, a start on 20 March with May the next month and 5 the lowest
                    // day gives 5 - 20 = -15 days, 5 March, then May, which lands on 5 May.
                    dtNextRuntime = Time.AddDays(Days.Min() - Time.Day).AddMonths(iMonth - Time.Month);
                }
                else
                {
                    // With no later month this year, the run wraps to the lowest month of next
                    // year. For example, a start on 20 November with Months {3, 6} and Days {5}
                    // goes to 5 November, then the same date next year, then back 8 months to 5
                    // March.
                    dtNextRuntime = Time.AddDays(Days.Min() - Time.Day).AddYears(1).AddMonths(Months.Min() - Time.Month);
                }
            }

            return dtNextRuntime;
       }

        public override DateTime EvaluateNextRuntime(DateTime dtLastRuntime)
        {
            DateTime dtNextRuntime = DateTime.MinValue;

            // Only a day strictly after the last run counts, so the same day is never returned
            // again. Unlike the first-run search, the current month is not checked against Months
            // here.
            int iDay = Days.FirstOrDefault(d => d > dtLastRuntime.Day);
            if (iDay != 0 &&
                iDay <= DateTime.DaysInMonth(dtLastRuntime.Year, dtLastRuntime.Month))
            {
                dtNextRuntime = dtLastRuntime.AddDays(iDay - dtLastRuntime.Day);
            }
            else
            {
                int iMonth = Months.FirstOrDefault(m => m > dtLastRuntime.Month);
                if (iMonth != 0)
                {
                    dtNextRuntime = dtLastRuntime.AddDays(Days.Min() - dtLastRuntime.Day).AddMonths(iMonth - dtLastRuntime.Month);
                }
                else
                {
                    dtNextRuntime = dtLastRuntime.AddDays(Days.Min() - dtLastRuntime.Day).AddYears(1).AddMonths(Months.Min() - dtLastRuntime.Month);
                }
            }

            // Catch-up step: the search recurses from each computed date until it reaches one not
            // earlier than the local clock, which skips runs missed while idle.
            if (dtNextRuntime < DateTime.Now)
            {
                dtNextRuntime = EvaluateNextRuntime(dtNextRuntime);
            }

            return dtNextRuntime;
        }        
    }
}

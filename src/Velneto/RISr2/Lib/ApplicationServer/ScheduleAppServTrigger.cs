using System;
using System.Xml.Linq;

namespace Velneto.RISr2.Lib.ApplicationServer
{
    /// <summary>
    /// A trigger that repeats every Interval periods of its type.
    /// </summary>
    public abstract class ScheduleAppServTrigger : BaseAppServTrigger
    {
        public decimal Interval { get; set; }

        protected ScheduleAppServTrigger(AppServTriggerType type, DateTime time, decimal interval) : base(type, time)
        {
            this.Interval = interval;
        }

        /// <summary>
        /// Builds on the base XML and adds INTERVAL.
        /// </summary>
        public override string ToString()
        {
            XDocument xmlTrigger = XDocument.Parse(base.ToString());
            xmlTrigger.Root.Add(new XElement("INTERVAL", this.Interval));
            return xmlTrigger.ToString();
        }
    }
}

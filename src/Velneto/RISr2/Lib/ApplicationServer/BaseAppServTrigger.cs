using System;
using System.Xml.Linq;

namespace Velneto.RISr2.Lib.ApplicationServer
{
    /// <summary>
    /// A trigger that starts an application server task at Time, repeating as its type says.
    /// </summary>
    public abstract class BaseAppServTrigger
    {
        public AppServTriggerType TriggerType { get; private set; }

        public DateTime Time { get; set; }

        protected BaseAppServTrigger(AppServTriggerType type, DateTime time)
        {
            this.TriggerType = type;
            this.Time = time;
        }

        /// <summary>
        /// XML text of the trigger, for example
        /// &lt;TRIGGER&gt;&lt;TYPE&gt;Monthly&lt;/TYPE&gt;&lt;TIME&gt;2027-01-04T09:30:00&lt;/TIME&gt;&lt;/TRIGGER&gt;.
        /// Subclasses parse it and add their own elements to the root.
        /// </summary>
        public override string ToString()
        {
            XDocument xmlTrigger = new XDocument(new XElement("TRIGGER",
                new XElement("TYPE", this.TriggerType.ToString()),
                new XElement("TIME", this.Time)));
            return xmlTrigger.ToString();
        }

        public abstract string DisplayString();

        public abstract DateTime EvaluateFirstRuntime();

        public abstract DateTime EvaluateNextRuntime(DateTime dtLastRuntime);
    }
}

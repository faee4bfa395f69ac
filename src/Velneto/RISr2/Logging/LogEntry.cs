using System;

namespace Velneto.RISr2.Logging
{
	/// <summary>
	/// Record of one logged event, stamped with the managed thread ID of the thread that builds it.
	/// </summary>
	public class LogEntry
	{
		//The Event ID                    
		public decimal EventCode;

		//Other details.  This can be a simple message or an advanced collection of information
		//describing the event in more detail.
		public object Details;

		//The date and time that the event occured
		public DateTime Timestamp;

		//The person that performed the action that caused the Event to occur
		public decimal UserPersonKey;

		//This would be the Object key of the event to allow the user to segment logs
		//by object, such as a Print Request
		public Nullable<decimal> EventEventCode;

		// IP Address of the requesting machine
        public string FromIP;

        // This is the thread from which the log is being generated
        // and it is a good way for us to analyze multiple system, thread calls
        public int ThreadID;
        public LogEntry(decimal eventCode, object details, DateTime ts, decimal userPK, string fromIP)
		{
            ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
			EventCode = eventCode;
			Details = details;
            Timestamp = ts;
			UserPersonKey = userPK;
			FromIP = fromIP;
		}

		/// <summary>
		/// Leaves FromIP null.
		/// </summary>
		public LogEntry(decimal eventCode, object details, DateTime ts, decimal userPK)
		{
            ThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            EventCode = eventCode;
			Details = details;
            Timestamp = ts;
			UserPersonKey = userPK;
		}
	}
}

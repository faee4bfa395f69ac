/*
 * Default ILogger whose members do nothing: Log ignores its input, message and category are empty,
 * and the level is 0, so a subclass can override just the members it uses.
 */
namespace Velneto.RISr2.Logging
{
	///<summary>Abstract base class of a logger</summary>
	public abstract class BaseLogger : ILogger
	{
		public BaseLogger()
		{
		}

		public virtual void Log(decimal aEventCode, object aDetails)
		{
            // no action
		}

		public virtual string getEventMessage(decimal aEventCode)
		{
			return "";
		}

		public virtual string getEventCategory(decimal aEventCode)
		{
			return "";
		}

		public virtual decimal getEventLevel(decimal aEventCode)
		{
			return 0;
		}
	}
}

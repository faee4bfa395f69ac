using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;

namespace Velneto.RISr2.Lib.LogHelper
{
    public class Argument
    {
        //Name of the parameter
        public string ArgName
        {
            get;
            set;
        }
        //The parameter passed as input
        public string ArgValue
        {
            get;
            set;
        }
        public Argument(string argName, string argVal)
        {
            ArgName = argName;
            ArgValue = argVal;
        }
    }

    public class Arguments : IEnumerable<Argument>
    {
        //collection of Args objects creation.
        List<Argument> mArguments = new List<Argument>();

        //adds a parameter to the collection
        public void Add(string ArgName,string ArgValue)
        {
            mArguments.Add(new Argument(ArgName, ArgValue));
        }

        //gets the Enumerator of the collection
        public IEnumerator<Argument> GetEnumerator()
        {
            return mArguments.GetEnumerator();
        }

        //gets the non-generic Enumerator of the collection
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //converts the value to a string
        public override string ToString()
        {
            // Formats as name = 'value' pairs joined by commas, e.g. "a = '1',b = '2'". Values are
            // quoted but not escaped, and an empty collection gives an empty string.
            return string.Join(",", this.Select(x => string.Format("{0} = '{1}'", x.ArgName, x.ArgValue)));
        }
    }

    /// <summary>
    /// LogMethodCall fills CallingMethodName from the caller's member name at compile time. With
    /// null Args it logs only "X method called". The message is built before log4net checks whether
    /// Debug is enabled.
    /// </summary>
    public static class Extensions
    {
        //Used to log function calls
        public static void  LogMethodCall(this ILog Logger,Arguments Args = null, [CallerMemberName] string CallingMethodName = "")
        {
            //Builds string message of function and parameter
            string message= Args == null ? string.Format("{0} method called", CallingMethodName) : string.Format("{0} method called with parameters: {1}", CallingMethodName, Args.ToString());

            //Writes the message to the debug log file
            Logger.Debug(message);
        }
    }
}

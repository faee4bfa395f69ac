/*
 * Serializable pair of a DataSet and a message; the two-argument constructor merges the data into
 * a new DataSet instead of keeping the caller's instance.
 */
using System;
using System.Data;

namespace Velneto.RISr2.Lib
{
    [System.Serializable]
    public class DSAndMessageContainer
    {
        public DataSet DS { get; set; }
        public string Msg { get; set; }

        public DSAndMessageContainer()
        {
            
        }

        public DSAndMessageContainer(DataSet data, string msg)
        {
            DS = new DataSet();
            DS.Merge(data);
            Msg = msg;
        }
    }
}

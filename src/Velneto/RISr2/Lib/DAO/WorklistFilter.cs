using System;
using System.Data;

namespace Velneto.RISr2.Lib.DAO
{
    /// <summary>
    /// The filter DataSet that WorklistContainerHelper fills: FILTER_VALUE holds the filter values
    /// by column, SORT the sort order by column.
    /// </summary>
    public class WorklistFilter : DataSet
    {
        public WorklistFilter() : base("WorklistFilter")
        {
            DataTable filterValue = Tables.Add("FILTER_VALUE");
            filterValue.Columns.Add("COLUMN_NAME", typeof(string));
            filterValue.Columns.Add("DATATYPE", typeof(string));
            filterValue.Columns.Add("FILTER_TYPE", typeof(string));
            filterValue.Columns.Add("DECIMAL_VALUE", typeof(decimal));
            filterValue.Columns.Add("STRING_VALUE", typeof(string));
            filterValue.Columns.Add("DATE_VALUE", typeof(DateTime));

            DataTable sort = Tables.Add("SORT");
            sort.Columns.Add("COLUMN_NAME", typeof(string));
            sort.Columns.Add("ORDER", typeof(string));
            sort.Columns.Add("DATATYPE", typeof(string));
        }
    }
}

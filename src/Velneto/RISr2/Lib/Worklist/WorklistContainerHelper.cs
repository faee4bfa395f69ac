/*
 * Keeps a worklist filter DataSet in step: FILTER_VALUE rows hold per-column filter values and
 * SORT rows hold per-column sort orders. Column names are upper-cased on the way in. A filter for
 * null or empty is stored under the name prefixed with "*" and DATATYPE "NULL". Every change ends
 * with AcceptChanges, so deleted rows leave the table at once and nothing stays pending.
 * buildFilterList then reads the FILTER_VALUE rows into a dictionary of typed values with their
 * FilterType. The caller must supply both tables with the columns these methods read and write.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;
using Velneto.RISr2.Lib.DAO;

namespace Velneto.RISr2.Lib.Worklist
{
    public class WorklistContainerHelper
    {

        /// <summary>
        /// Every filter method reads and writes this table, so changing the field redirects all of
        /// them.
        /// </summary>
        public string FILTER_TABLE_NAME = "FILTER_VALUE";

        public void deleteFilterValue(DataSet dsFilter, string columnName)
        {

            // Walks backwards, so a row that Delete removes at once (as a row still in Added state
            // is) does not shift the indices not yet visited.
            for (int i = dsFilter.Tables[FILTER_TABLE_NAME].Rows.Count - 1; i >= 0; i--)
            {
                
                // Matches both the value row and the "*" null row of the column, so one call
                // removes every filter on it.
                if ((string)dsFilter.Tables[FILTER_TABLE_NAME].Rows[i]["COLUMN_NAME"] == columnName.ToUpper() || (string)dsFilter.Tables[FILTER_TABLE_NAME].Rows[i]["COLUMN_NAME"] == "*" + columnName.ToUpper())
                {
                    dsFilter.Tables[FILTER_TABLE_NAME].Rows[i].Delete();
                }
            }
            // Without this, deleted rows would stay in Rows in Deleted state, and reading their
            // COLUMN_NAME in later loops would throw.
            dsFilter.Tables[FILTER_TABLE_NAME].AcceptChanges();
        }

        public void addFilterValueNullCheck(DataSet dsFilter, string columnName)
        {

            _addFilterValue(dsFilter, columnName.ToUpper(), null, null);
        }

        public void addFilterValue(DataSet dsFilter, string columnName, decimal value)
        {

            _addFilterValue(dsFilter, columnName.ToUpper(), value, null);
        }

        public void addFilterValue(DataSet dsFilter, string columnName, DateTime value)
        {

            // A value at exactly 00:00:00 is treated as date-only and gets the StartsWith filter.
            // Milliseconds are not checked, so 00:00:00.500 counts as well.
            if (IsTimeZero(value))
            {
                _addFilterValue(dsFilter, columnName.ToUpper(), value, "StartsWith");
            }
            else
            {
                _addFilterValue(dsFilter, columnName.ToUpper(), value, null);
            }
        }

        public void addFilterValue(DataSet dsFilter, string columnName, DateTime value, string FilterType)
        {

            // The filter-type comparison ignores case. Only Equals and NotEquals are rewritten for
            // midnight values; any other type, or a null one, passes through unchanged.
            if (string.Compare(FilterType, "Equals", true) == 0 && IsTimeZero(value))
            {
                FilterType = "StartsWith";
            }
            else if (string.Compare(FilterType, "NotEquals", true) == 0 && IsTimeZero(value))
            {
                FilterType = "DoesNotStartWith";
            }

            _addFilterValue(dsFilter, columnName.ToUpper(), value, FilterType);
        }

        /// <summary>
        /// if the datetime is compare only date, it will have 00:00:00 for time. 
        /// reference SameDateTimeFilter class
        /// </summary>
        /// <param name="DateTimeToCheck">value whether it's compare only date or not</param>
        private bool IsTimeZero(DateTime DateTimeToCheck)
        {

            return ((DateTimeToCheck.Hour == 0) && (DateTimeToCheck.Minute == 0) && (DateTimeToCheck.Second == 0));
        }

        public void addFilterValue(DataSet dsFilter, string columnName, string value)
        {

            _addFilterValue(dsFilter, columnName.ToUpper(), value, null);
        }

        public void addFilterValue(DataSet dsFilter, string columnName, string value, string filterType)
        {

            _addFilterValue(dsFilter, columnName.ToUpper(), value, filterType);
        }

        private void _addFilterValue(DataSet dsFilter, string columnName, object value, string filterType)
        {

            // Null and "" both take the null-filter path. Only one "*" row per column is kept, and
            // a second request is silently ignored.
            if (value == null || value.GetType() == typeof(string) && ((string)value).Equals(""))
            {
                DataRow[] rowsNull = dsFilter.Tables[FILTER_TABLE_NAME].Select("COLUMN_NAME = '*" + columnName.Replace("'", "''") + "'");
                if (rowsNull.Length > 0)
                {
                    return;
                    //already filtering for null, no need to add duplicate
                }
            }
            else
            {
                // Several values of the same type may stack on one column, but mixing types
                // throws. The DATATYPE text is the full type name, for example "System.Decimal".
                // Doubling single quotes keeps the name valid inside the Select expression.
                DataRow[] rows = dsFilter.Tables[FILTER_TABLE_NAME].Select("COLUMN_NAME = '" + columnName.Replace("'", "''") + "' and DATATYPE <> '" + value.GetType().ToString() + "'");
                if (rows.Length > 0)
                {
                    throw new Exception("Column Filter value already exist under a different datatype.");
                }
            }

            DataRow newFilterRow = dsFilter.Tables[FILTER_TABLE_NAME].NewRow();

            // FILTER_TYPE is left DBNull when no type is given, and buildFilterList reads that as
            // FilterType.Default.
            if (string.IsNullOrEmpty(filterType) == false)
            {

                newFilterRow["FILTER_TYPE"] = filterType;
            }

            if (value == null || value.GetType() == typeof(string) && ((string)value).Equals(""))
            {
                newFilterRow["COLUMN_NAME"] = "*" + columnName;
                newFilterRow["DATATYPE"] = "NULL";
            }
            else
            {
                newFilterRow["COLUMN_NAME"] = columnName;
                newFilterRow["DATATYPE"] = value.GetType().ToString();


                if (value.GetType() == typeof(decimal))
                {
                    newFilterRow["DECIMAL_VALUE"] = value;
                }
                else if (value.GetType() == typeof(string))
                {
                    // String filter values are stored upper-cased, whatever case the caller
                    // passed.
                    newFilterRow["STRING_VALUE"] = Convert.ToString(value).ToUpper();
                }
                else if (value.GetType() == typeof(DateTime))
                {
                    newFilterRow["DATE_VALUE"] = value;
                }
                else
                {
                    // The public overloads only pass decimal, DateTime or string, so only a direct
                    // call with another type lands here.
                    throw new Exception("Unsupported datatype in WorklistFilter, only support decimal, datetime and string.");
                }
            }

            dsFilter.Tables[FILTER_TABLE_NAME].Rows.Add(newFilterRow);
            dsFilter.Tables[FILTER_TABLE_NAME].AcceptChanges();
        }

        public void clearFilter(DataSet dsFilter)
        {

            // Tables[name] yields null when the table is absent, and the method then does nothing.
            if (dsFilter.Tables[FILTER_TABLE_NAME] != null)
            {
                dsFilter.Tables[FILTER_TABLE_NAME].Clear();
                dsFilter.Tables[FILTER_TABLE_NAME].AcceptChanges();
            }
        }

        /// <summary>
        /// Adds a sort on the column or changes the order of an existing one.
        /// </summary>
        /// <param name="DataTypeToSort">passed in DataType to sort only used if its a null value sorting</param>
        public void addSort(DataSet dsFilter, string columnName, System.Type DataTypeToSort, bool descending)
        {
            // Sorting on the FLAGS column is refused without error.
            if(columnName.ToUpper() == "FLAGS")
            {
                return;
            }
            DataRow[] rows = dsFilter.Tables["SORT"].Select("COLUMN_NAME = '" + columnName.Replace("'", "''") + "'");

            String order = "ASC";

            if (descending == true)
            {
                order = "DESC";
            }

            // An existing sort keeps its row position and its DATATYPE; only ORDER changes. A new
            // column is appended after the existing rows.
            if (rows.Length > 0)
            {
                rows[0]["ORDER"] = order;
            }
            else
            {
                DataRow newSortRow = dsFilter.Tables["SORT"].NewRow();
              
                    newSortRow["COLUMN_NAME"] = columnName;
                    newSortRow["ORDER"] = order;
                    // A null type is stored as an empty string rather than DBNull.
                    newSortRow["DATATYPE"] = DataTypeToSort == null ? string.Empty : DataTypeToSort.ToString();
                
                dsFilter.Tables["SORT"].Rows.Add(newSortRow);
            }

            dsFilter.Tables["SORT"].AcceptChanges();
        }

        /// <summary>
        /// if a column is already part of sorting, it will be deleted and has to be re-sorted again.
        /// </summary>
        /// <param name="dsFilter">worklist filter</param>
        /// <param name="columnName">column to delete as sorting</param>
        public void deleteSort(DataSet dsFilter, string columnName)
        {

            for (int i = dsFilter.Tables["SORT"].Rows.Count - 1; i >= 0; i--)
            {

                // Compares upper-cased on both sides, so a stored name in any case is removed.
                if (columnName.ToUpper().Equals(dsFilter.Tables["SORT"].Rows[i]["COLUMN_NAME"].ToString().ToUpper()))
                {

                    dsFilter.Tables["SORT"].Rows[i].Delete();
                }
            }
            dsFilter.Tables["SORT"].AcceptChanges();
        }

        public void clearSort(DataSet dsFilter)
        {

            if (dsFilter.Tables["SORT"] != null)
            {
                dsFilter.Tables["SORT"].Clear();
                dsFilter.Tables["SORT"].AcceptChanges();
            }
        }

        /// <summary>
        /// Example: rows ("A", String "X"), ("A", String "Y") and ("*B", NULL) give {"A": [("X",
        /// Default), ("Y", Default)], "*B": null}. Null-filter keys always map to a null list.
        /// </summary>
        public Dictionary<String, List<KeyValuePair<object, FilterType>>> buildFilterList(DataSet dsFilter)
        {

            Dictionary<String, List<KeyValuePair<object, FilterType>>> filterList = new Dictionary<String, List<KeyValuePair<object, FilterType>>>();


            foreach (DataRow newFilterRow in dsFilter.Tables[FILTER_TABLE_NAME].Rows)
            {
                List<KeyValuePair<object, FilterType>> currentList = null;

                string columnName = (string)newFilterRow["COLUMN_NAME"];

                // _addFilterValue keeps at most one "*" row per column, so each starred name
                // reaches this branch once.
                if (columnName.StartsWith("*") && !filterList.ContainsKey(columnName))
                {
                    filterList.Add(columnName, null);
                }
                else
                {

                    if (filterList.ContainsKey(columnName))
                    {
                        currentList = filterList[columnName];
                    }
                    else
                    {
                        currentList = new List<KeyValuePair<object, FilterType>>();
                    }

                    FilterType CurrentFilterType;

                    if (newFilterRow.IsNull("FILTER_TYPE") == false &&
                        string.IsNullOrEmpty((string)newFilterRow["FILTER_TYPE"]) == false)
                    {
                        // Enum.Parse here is case-sensitive and throws ArgumentException on a name
                        // that FilterType does not define.
                        CurrentFilterType = (FilterType)Enum.Parse(typeof(FilterType), (string)newFilterRow["FILTER_TYPE"]);
                    }
                    else
                    {
                        CurrentFilterType = FilterType.Default;
                    }

                    if ((string)newFilterRow["DATATYPE"] == typeof(decimal).ToString())
                    {
                        currentList.Add(new KeyValuePair<object, FilterType>(newFilterRow["DECIMAL_VALUE"], CurrentFilterType));
                    }
                    else if ((string)newFilterRow["DATATYPE"] == typeof(string).ToString())
                    {
                        currentList.Add(new KeyValuePair<object, FilterType>(Convert.ToString(newFilterRow["STRING_VALUE"]), CurrentFilterType));
                    }
                    else
                    {
                        // Any DATATYPE other than decimal or string is read as a date.
                        currentList.Add(new KeyValuePair<object, FilterType>(newFilterRow["DATE_VALUE"], CurrentFilterType));
                    }

                    if (filterList.ContainsKey((string)newFilterRow["COLUMN_NAME"]))
                    {
                        filterList[(string)newFilterRow["COLUMN_NAME"]] = currentList;
                    }
                    else
                    {
                        filterList.Add((string)newFilterRow["COLUMN_NAME"], currentList);
                    }
                }

            }
            return filterList;
        }
    }
}

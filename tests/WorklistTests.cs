/*
 * Checks how WorklistContainerHelper edits the FILTER_VALUE and SORT tables of a WorklistFilter
 * and turns the filter into a column-keyed list. xUnit builds a new instance per test, so helper
 * and filter start empty each time; Rows reads back the FILTER_VALUE rows of one column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.RISr2.Lib.DAO;
using Velneto.RISr2.Lib.Worklist;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class WorklistTests
    {
        private readonly WorklistContainerHelper helper = new WorklistContainerHelper();
        private readonly WorklistFilter filter = new WorklistFilter();

        /// <summary>
        /// The name goes straight into the Select expression, so it is passed upper-case, as
        /// stored.
        /// </summary>
        private DataRow[] Rows(string columnName)
        {
            return filter.Tables["FILTER_VALUE"].Select("COLUMN_NAME = '" + columnName + "'");
        }

        [Fact]
        public void Filter_AddsValuesAndBuildsTheFilterList()
        {
            // Column names and string values are upper-cased, filter type text becomes a
            // FilterType with Default when omitted, and the null check is stored under the name
            // with a leading asterisk and maps to a null list.
            helper.addFilterValue(filter, "accession", 42m);
            helper.addFilterValue(filter, "patient_name", "smith", "StartsWith");
            helper.addFilterValue(filter, "exam_date", new DateTime(2026, 12, 14, 10, 30, 0));
            helper.addFilterValueNullCheck(filter, "reader");

            Dictionary<string, List<KeyValuePair<object, FilterType>>> list = helper.buildFilterList(filter);
            // Keys come out in the order the values were added.
            Assert.Equal(new[] { "ACCESSION", "PATIENT_NAME", "EXAM_DATE", "*READER" }, list.Keys);
            Assert.Equal(new KeyValuePair<object, FilterType>(42m, FilterType.Default), list["ACCESSION"].Single());
            Assert.Equal(new KeyValuePair<object, FilterType>("SMITH", FilterType.StartsWith), list["PATIENT_NAME"].Single());
            Assert.Equal(new KeyValuePair<object, FilterType>(new DateTime(2026, 12, 14, 10, 30, 0), FilterType.Default), list["EXAM_DATE"].Single());
            Assert.Null(list["*READER"]);
            // DATATYPE stores the full type name of the value.
            Assert.Equal("System.Decimal", Rows("ACCESSION")[0]["DATATYPE"]);
        }

        [Fact]
        public void Filter_DateOnlyValuesMatchTheWholeDay()
        {
            DateTime day = new DateTime(2026, 12, 14);
            DateTime noon = day.AddHours(12);
            // A date at midnight is matched as a prefix over the whole day: Default and Equals
            // become StartsWith and NotEquals becomes DoesNotStartWith. A noon time keeps Equals,
            // and GreaterThan is left as given.
            helper.addFilterValue(filter, "a", day);
            helper.addFilterValue(filter, "b", day, "Equals");
            helper.addFilterValue(filter, "c", day, "NotEquals");
            helper.addFilterValue(filter, "d", noon, "Equals");
            helper.addFilterValue(filter, "e", day, "GreaterThan");

            Assert.Equal(new[] { "StartsWith", "StartsWith", "DoesNotStartWith", "Equals", "GreaterThan" },
                new[] { "A", "B", "C", "D", "E" }.Select(c => (string)Rows(c)[0]["FILTER_TYPE"]));
        }

        [Fact]
        public void Filter_NullCheckIsAddedOnceAndADatatypeConflictThrows()
        {
            helper.addFilterValueNullCheck(filter, "reader");
            // Names compare case-insensitively, so the second null check adds nothing, nor does
            // the empty string value add a second asterisk row.
            helper.addFilterValueNullCheck(filter, "READER");
            helper.addFilterValue(filter, "reader", "");
            Assert.Single(Rows("*READER"));
            Assert.Equal("NULL", Rows("*READER")[0]["DATATYPE"]);

            helper.addFilterValue(filter, "accession", 42m);
            // Once ACCESSION holds a decimal, a string for the same column throws.
            Exception ex = Assert.Throws<Exception>(() => helper.addFilterValue(filter, "accession", "A42"));
            Assert.Equal("Column Filter value already exist under a different datatype.", ex.Message);
        }

        [Fact]
        public void Filter_DeleteRemovesBothFormsAndClearEmpties()
        {
            helper.addFilterValue(filter, "reader", "jones");
            helper.addFilterValueNullCheck(filter, "reader");
            helper.addFilterValue(filter, "accession", 42m);

            // Deletion ignores case and removes the value row and the asterisk null-check row of
            // the column together.
            helper.deleteFilterValue(filter, "Reader");
            Assert.Equal(new[] { "ACCESSION" }, filter.Tables["FILTER_VALUE"].Rows.Cast<DataRow>().Select(r => r["COLUMN_NAME"]));

            helper.clearFilter(filter);
            Assert.Empty(filter.Tables["FILTER_VALUE"].Rows);
        }

        [Fact]
        public void Sort_AddChangeDeleteAndClear()
        {
            DataTable sort = filter.Tables["SORT"];
            helper.addSort(filter, "EXAM_DATE", typeof(DateTime), false);
            helper.addSort(filter, "PATIENT_NAME", null, false);
            // The lowercase flags call adds no row, so two rows remain; a null type stores an
            // empty DATATYPE.
            helper.addSort(filter, "flags", typeof(string), true);
            Assert.Equal(2, sort.Rows.Count);
            Assert.Equal("ASC", sort.Rows[0]["ORDER"]);
            Assert.Equal("System.DateTime", sort.Rows[0]["DATATYPE"]);
            Assert.Equal("", sort.Rows[1]["DATATYPE"]);

            // A sort for a column already present updates its ORDER in place, true giving DESC,
            // instead of adding a row.
            helper.addSort(filter, "EXAM_DATE", typeof(DateTime), true);
            Assert.Equal(2, sort.Rows.Count);
            Assert.Equal("DESC", sort.Rows[0]["ORDER"]);

            // deleteSort also ignores case.
            helper.deleteSort(filter, "exam_date");
            helper.addSort(filter, "Room_Name", null, false);
            helper.deleteSort(filter, "Room_Name");
            Assert.Equal("PATIENT_NAME", sort.Rows.Cast<DataRow>().Single()["COLUMN_NAME"]);

            helper.clearSort(filter);
            Assert.Empty(sort.Rows);
        }
    }
}

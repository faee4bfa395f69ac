/*
 * Checks the DataSet extensions FastCopy and FastMerge on a small set of two tables linked by a
 * relation. Orders builds that set fresh on each call. Rows flattens a table to its item arrays so
 * whole tables compare by value. The tests cover a full copy, merges into an empty and a partly
 * filled set, a merge that keeps local edits and ignores new columns, and a failing merge that
 * surfaces as an AggregateException.
 */
using System;
using System.Data;
using System.Linq;
using Velneto.RISr2.Lib.util;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    public class DataSetFastCopyTests
    {
        private static DataSet Orders()
        {
            DataSet ds = new DataSet("Orders");
            DataTable patient = ds.Tables.Add("PATIENT");
            patient.Columns.Add("PATIENT_KEY", typeof(int));
            patient.Columns.Add("NAME", typeof(string));
            // With a primary key, merged PATIENT rows are matched to existing rows by key, as the
            // merge that keeps changes relies on below.
            patient.PrimaryKey = new[] { patient.Columns[0] };
            DataTable order = ds.Tables.Add("ORDER");
            order.Columns.Add("ORDER_KEY", typeof(int));
            order.Columns.Add("PATIENT_KEY", typeof(int));
            // The relation adds a foreign key constraint, so each ORDER row must point at an
            // existing PATIENT_KEY while constraints are enforced.
            ds.Relations.Add("PATIENT_ORDER", patient.Columns["PATIENT_KEY"], order.Columns["PATIENT_KEY"]);
            patient.Rows.Add(1, "Smith");
            patient.Rows.Add(2, "Jones");
            order.Rows.Add(10, 1);
            order.Rows.Add(11, 2);
            ds.ExtendedProperties["site"] = "North";
            return ds;
        }

        private static object[][] Rows(DataSet ds, string table)
        {
            return ds.Tables[table].Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
        }

        [Fact]
        public void FastCopy_CopiesRowsAndPropertiesAndKeepsConstraints()
        {
            DataSet source = Orders();
            DataSet copy = source.FastCopy();

            Assert.NotSame(source, copy);
            Assert.Equal(Rows(source, "PATIENT"), Rows(copy, "PATIENT"));
            Assert.Equal(Rows(source, "ORDER"), Rows(copy, "ORDER"));
            Assert.Equal("North", copy.ExtendedProperties["site"]);
            // EnforceConstraints is on again after the copy, so the relation's constraint still
            // holds.
            Assert.True(copy.EnforceConstraints);
            Assert.Single(copy.Relations);
        }

        [Fact]
        public void FastMerge_AddsMissingTablesAndRows()
        {
            DataSet empty = new DataSet();
            empty.FastMerge(Orders());
            Assert.Equal(2, Rows(empty, "PATIENT").Length);
            Assert.Equal(2, Rows(empty, "ORDER").Length);
            Assert.True(empty.EnforceConstraints);

            DataSet partial = new DataSet();
            DataTable patient = partial.Tables.Add("PATIENT");
            patient.Columns.Add("PATIENT_KEY", typeof(int));
            patient.Columns.Add("NAME", typeof(string));
            patient.Rows.Add(3, "Brown");
            partial.FastMerge(Orders());
            // This PATIENT table has no primary key, so the two incoming patients are appended
            // after Brown rather than matched, giving three rows with Brown first. ORDER is
            // missing here, so it is added whole.
            Assert.Equal(new object[] { 3, "Brown" }, Rows(partial, "PATIENT")[0]);
            Assert.Equal(3, Rows(partial, "PATIENT").Length);
            Assert.Equal(new object[] { 11, 2 }, Rows(partial, "ORDER")[1]);
            Assert.Equal("North", partial.ExtendedProperties["site"]);

            DataSet edited = Orders();
            // AcceptChanges marks the loaded rows as unchanged, so the name edit below is a
            // pending change. With preserveChanges true, that edit wins over the incoming Smith.
            edited.AcceptChanges();
            edited.Tables["PATIENT"].Rows[0]["NAME"] = "Smyth";
            DataSet incoming = Orders();
            incoming.Tables["PATIENT"].Columns.Add("ROOM", typeof(string));
            // MissingSchemaAction.Ignore keeps the target schema, so the extra ROOM column is not
            // added.
            edited.FastMerge(incoming, true, MissingSchemaAction.Ignore);
            Assert.Equal("Smyth", edited.Tables["PATIENT"].Rows[0]["NAME"]);
            Assert.False(edited.Tables["PATIENT"].Columns.Contains("ROOM"));
        }

        [Fact]
        public void FastMerge_ThrowsAggregateExceptionWhenATableFails()
        {
            DataSet target = new DataSet();
            // PATIENT_KEY is a string here but an int in the source, so merging PATIENT throws a
            // DataException. Only that table fails, which leaves one inner exception.
            target.Tables.Add("PATIENT").Columns.Add("PATIENT_KEY", typeof(string));
            target.Tables.Add("OTHER");

            AggregateException ex = Assert.Throws<AggregateException>(() => target.FastMerge(Orders()));
            Assert.Single(ex.InnerExceptions);
            Assert.IsAssignableFrom<DataException>(ex.InnerExceptions[0]);
        }
    }
}

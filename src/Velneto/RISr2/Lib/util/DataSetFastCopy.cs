/*
 * Extension methods that fill one DataSet from another by merging table by table in parallel.
 * FastMerge and FastCopy both copy extended properties, make sure each target table exists with
 * the source schema, and turn EnforceConstraints off. They then run DataTable.Merge for every
 * table through Parallel.ForEach and restore the flag through the private field, so existing rows
 * are not validated again. Exceptions from the parallel merges are collected, logged through
 * BaseFactory.logParallelAction and rethrown together as one AggregateException.
 */
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Velneto.RISr2.Lib.util
{
    public static class DataSetFastCopy
    {
        // The private field behind DataSet.EnforceConstraints: "enforceConstraints" in .NET
        // Framework, "_enforceConstraints" in Mono.
        private static readonly FieldInfo enforceConstraintsField =
            typeof(DataSet).GetField("enforceConstraints", BindingFlags.NonPublic | BindingFlags.Instance) ??
            typeof(DataSet).GetField("_enforceConstraints", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Turns the untyped DataTableCollection into IEnumerable&lt;DataTable&gt; so that
        /// Parallel.ForEach can take it.
        /// </summary>
        public static IEnumerable<DataTable> EnumerateTables(this DataSet ds)
        {
            foreach (DataTable currTab in ds.Tables)
            {
                yield return currTab;
            }
        }

        public static void FastMerge(this DataSet ds, DataSet other, bool preserveChanges = false,
            MissingSchemaAction missingAction = MissingSchemaAction.Add)
        {
            // Extended properties from other overwrite entries with the same key in ds, and keys
            // found only in ds are kept.
            PropertyCollection pc = other.ExtendedProperties;
            foreach (object crutKey in pc.Keys)
            {
                ds.ExtendedProperties[crutKey] = pc[crutKey];
            }
            // An empty target gets the whole schema of other through Clone. Otherwise only tables
            // missing by name are added as empty clones, so every table in other has a target
            // before the parallel step.
            if (ds.Tables.Count == 0)
            {
                ds.Merge(other.Clone());
            }
            else
            {
                for (int i = 0; i < other.Tables.Count; i++)
                {
                    DataTable dataTable = other.Tables[i];
                    if (!ds.Tables.Contains(dataTable.TableName))
                    {
                        ds.Tables.Add(dataTable.Clone());
                    }
                }
            }

            bool enforceConstraints = ds.EnforceConstraints;
            // Constraints stay off while the tables are merged. If an exception is thrown below,
            // the method returns with EnforceConstraints still false.
            ds.EnforceConstraints = false;
            ConcurrentBag<Exception> exceptions = new ConcurrentBag<Exception>();

            Parallel.ForEach(ds.EnumerateTables(), currTab => 
            {
                try
                {
                    // The name indexer returns null for a table that other lacks, so target tables
                    // with no counterpart are skipped.
                    DataTable targetTab = other.Tables[currTab.TableName];
                    if (targetTab != null)
                    {
                        currTab.Merge(targetTab, preserveChanges, missingAction);
                    }
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            });
            if (exceptions.Count > 0)
            {
                AggregateException aggEx = new AggregateException(exceptions);
                BaseFactory.logParallelAction.Error("FastMerge: Exception Parallel.For ", aggEx);
                throw aggEx;
            }

            // settting the enforceConstraint back to original value.
            if (enforceConstraints)
            {
                // The private field is written instead of the property, because setting
                // EnforceConstraints to true validates every existing row. This depends on
                // System.Data having that non-public field.
                enforceConstraintsField.SetValue(ds, enforceConstraints);
            }
        }

        public static DataSet FastCopy(this DataSet ds)
        {
            // Clone copies the schema without rows. Each table is then filled by merging the
            // matching source table, found by both name and namespace.
            DataSet newDs = ds.Clone();
            PropertyCollection pc = ds.ExtendedProperties;
            foreach (object crutKey in pc.Keys)
            {
                newDs.ExtendedProperties[crutKey] = pc[crutKey];
            }

                bool enforceConstraints = newDs.EnforceConstraints;
                newDs.EnforceConstraints = false;
                ConcurrentBag<Exception> exceptions = new ConcurrentBag<Exception>();

                Parallel.ForEach(ds.EnumerateTables(), dataTable =>
                {
                    try
                    {
                        DataTable newTable = newDs.Tables[dataTable.TableName, dataTable.Namespace];
                        newTable.Merge(dataTable);
                    }
                    catch (Exception ex)
                    {
                        exceptions.Add(ex);
                    }
                });
                if (exceptions.Count > 0)
                {
                    AggregateException aggEx = new AggregateException(exceptions);
                    BaseFactory.logParallelAction.Error("FastCopy: Exception Parallel.For ", aggEx);
                    throw aggEx;
                }

            // settting the enforceConstraint back to original value.
            if (enforceConstraints)
            {
                enforceConstraintsField.SetValue(newDs, enforceConstraints);
            }

            return newDs;
        }
    }
}

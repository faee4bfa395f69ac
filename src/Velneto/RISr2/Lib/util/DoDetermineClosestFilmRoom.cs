/*
 * Finds the default folder location for an organisation unit by walking up the organisation
 * hierarchy held in one shared DataSet. A single instance is exposed through Instance. The
 * OrganizationStructure setter replaces the hierarchy, and DetermineClosestFilmRoom loads it on
 * first use while it is still empty. The walk then follows parent keys until it reaches a row with
 * a positive folder key.
 */
using System;
using System.Data;

namespace Velneto.RISr2.Lib.util
{
    public class DoDetermineClosestFilmRoom
    {
        private static readonly DoDetermineClosestFilmRoom mInstance = new DoDetermineClosestFilmRoom();
        private static readonly String ORG_STRUCTURE = "ORG_STRUCTURE";
        private static readonly String ORG_STRUCTURE_KEY = "ORG_STRUCTURE_KEY";
        private static readonly String DEFAULT_FOLDER_LOCATION_KEY = "DEFAULT_FOLDER_LOCATION_KEY";
        private static readonly String PARENT_ORG_STRUCTURE_KEY = "PARENT_ORG_STRUCTURE_KEY";

        private DataSet mOrganizationStructure = new DataSet();

        private static readonly String OrganizationStructureDSName = "OrganizationStructure";
        private static object lockObject = new object();
        private static bool IsRunningOnGUI = false;

        /// <summary>
        /// DoDetermineClosestFilmRoom Constructor
        /// </summary>

        private DoDetermineClosestFilmRoom()
        {
        }

        public static DoDetermineClosestFilmRoom Instance
        {
            get
            {
                return mInstance;
            }
        }

        public DataSet OrganizationStructure
        {
            set
            {
                // Only a DataSet named OrganizationStructure, compared without regard to case, is
                // accepted; any other name throws ArgumentException and leaves the held data as it
                // was.
                if (value.DataSetName.Equals(OrganizationStructureDSName, StringComparison.CurrentCultureIgnoreCase))
                {
                    lock (lockObject)
                    {
                        if (value.GetType().FullName.ToUpper().Contains("WEBREFERENCE"))
                        {
                            IsRunningOnGUI = true;
                        }

                        // Clear and then Merge copy the rows into the held DataSet instead of
                        // keeping the caller's object.
                        mOrganizationStructure.Clear();
                        mOrganizationStructure.Merge(value);
                    }
                }
                else
                    throw new ArgumentException("Invalid DataSet.  Expected: OrganizationStructure");
            }

            get
            {
                return mOrganizationStructure;
            }
        }

        /// <summary>
        /// Utilize the OrganizationStructureModule to determine which folder should be chosen.
        /// </summary>
        /// <returns>The assigned folder location key.</returns>
        public decimal DetermineClosestFilmRoom(decimal aOrgStructureKey, DataSet aOrgStructureDataSet)
        {
            // A hierarchy that is already loaded is reused and aOrgStructureDataSet is ignored, so
            // the argument only matters while no tables are loaded.
            if (OrganizationStructure.Tables.Count == 0)
            {
                OrganizationStructure = aOrgStructureDataSet;
            }

            bool isDone = false;
            decimal orgKey = aOrgStructureKey;

            decimal defaultFolderLocationKey = new decimal();
            // The walk holds the same lock as the setter, so it never reads a structure that is
            // being cleared and refilled.
            lock (lockObject)
            {
                while (isDone == false)
                {
                    // For example, if key 12 has no folder and its parent 5 has folder 30, the
                    // first pass moves orgKey to 5 and the second pass returns 30.
                    DataRow[] lRows = mOrganizationStructure.Tables[ORG_STRUCTURE].Select(ORG_STRUCTURE_KEY + " = '" + orgKey + "'");
                    DataRow lRow = lRows.Length > 0 ? lRows[0] : null;

                    if (lRow == null)
                    {
                        break;
                    }
                    if (!(lRow[DEFAULT_FOLDER_LOCATION_KEY] is DBNull) && lRow[DEFAULT_FOLDER_LOCATION_KEY] != null && decimal.Parse(lRow[DEFAULT_FOLDER_LOCATION_KEY].ToString()) > 0)
                    {
                        defaultFolderLocationKey = decimal.Parse(lRow[DEFAULT_FOLDER_LOCATION_KEY].ToString());
                        isDone = true;
                    }
                    else
                    {
                        // DBNull turns into an empty string, so a row with no parent ends the walk
                        // here.
                        if (lRow[PARENT_ORG_STRUCTURE_KEY] != null && lRow[PARENT_ORG_STRUCTURE_KEY].ToString().Length > 0)
                        {
                            orgKey = decimal.Parse(lRow[PARENT_ORG_STRUCTURE_KEY].ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            // Zero is returned when no row, and no ancestor, has a positive folder key.
            return defaultFolderLocationKey;
        }
    }
}

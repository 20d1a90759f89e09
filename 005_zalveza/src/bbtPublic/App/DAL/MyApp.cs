/*
 * Holds one tool program as string properties that MyAppDAL reads by reflection. Each property
 * becomes a TEXT column of the local MyApp table and is filled from the like-named field of the
 * platform's JSON, matched ignoring case. Renaming or adding a property changes the SQL, but a
 * table that already exists keeps its old columns.
 */
namespace bbtPublic.App.DAL
{
    /// <summary>A tool program of the toolbox, as listed by the platform.</summary>
    public class MyApp
    {
        /// <summary>
        /// This is the table's primary key, so Save either ignores or replaces a record with the
        /// same id.
        /// </summary>
        public string plugAppid { get; set; }
        public string plugName { get; set; }
        public string plugKey { get; set; }
        public string plugIndex { get; set; }
        public string plugFlag { get; set; }
        public string plugSource { get; set; }
        public string plugStatus { get; set; }
        public string plugVersion { get; set; }
        public string plugSize { get; set; }
        public string plugDescription { get; set; }
        /// <summary>Folder (under the install folder) and exe name of the program.</summary>
        public string plugExePath { get; set; }
        public string plugExeName { get; set; }
        public string iconPath { get; set; }
        public string downloadPath { get; set; }
        public string downloadFile { get; set; }
        public string updateFile { get; set; }
        public string introduction { get; set; }
        public string newFeature { get; set; }
        public string proposeValue { get; set; }
        public string releaseTime { get; set; }
        public string supportSystem { get; set; }
        public string workingEnvironment { get; set; }
        public string isLoaded { get; set; }
    }
}

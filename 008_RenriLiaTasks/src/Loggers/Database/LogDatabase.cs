/*
 * An Entity Framework Core context keeps LogDataCommonOld rows in a SQLite file whose location the
 * constructor fixes. OnConfiguring creates the folder on first use, and DeleteAllData removes the
 * file.
 */
using System;
using BOSCommon.Log.Common;
using Microsoft.EntityFrameworkCore;

namespace RenriLia.Tasks.Loggers.Database
{
    public class LogDatabaseOld : DbContext
    {
        private readonly string mPath;
        public string DbFile;

        public LogDatabaseOld(string path, string dataBaseName)
        {
            mPath = path;
            // For example, path "logs" and name "run" give "run.db" inside "logs", joined with the
            // platform's separator.
            DbFile = System.IO.Path.Combine(mPath, dataBaseName + ".db");
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Creating the folder here, before UseSqlite, lets SQLite create its file instead of
            // failing on a missing directory.
            if (!System.IO.Directory.Exists(mPath))
            {
                System.IO.Directory.CreateDirectory(mPath);
            }

            optionsBuilder.UseSqlite("Data Source=" + DbFile);
        }

        public DbSet<LogDataCommonOld> DataT { get; set; }

        public void DeleteAllData()
        {
            try
            {
                this.Database.CloseConnection(); // Microsoft.Data.Sqlite 3.1 keeps no pool: closing releases the file.
                if (System.IO.File.Exists(DbFile))
                {
                    System.IO.File.Delete(DbFile);
                }
            }
            catch (Exception)
            {
                //ignore
            }
            
            // This runs even when the file delete threw, so the provider gets its own chance to
            // drop a database that still exists.
            this.Database.EnsureDeleted();
        }
    }
    
    public delegate void TransferringFinished();
}

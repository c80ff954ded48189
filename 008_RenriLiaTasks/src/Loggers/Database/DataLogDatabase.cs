/*
 * Entity Framework Core context over one SQLite file, holding rows of type T in Items. The file
 * path is built from the folder and database name, and the folder is created when the context is
 * first configured. DeleteAllData wipes the file and its WAL side files, then rebuilds the schema
 * and index.
 */
using System.Data.Common;
using System.IO;
using BOSCommon.Database;
using BOSCommon.Helpers;
using BOSCommon.Log.Common;
using BOSCommon.Log.Filters;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace RenriLia.Tasks.Loggers.Database;

public class DataLogDatabase<T> : DbContext where T : LogDataBase
{
    public string DbFile;
    private readonly string mPath;

    public DbSet<T> Items { get; set; }

    public DataLogDatabase(string path, string dataBaseName)
    {
        DbFile = Path.Combine(path, dataBaseName + ".db");
        mPath = path;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!Directory.Exists(mPath))
        {
            Directory.CreateDirectory(mPath);
        }

        optionsBuilder.UseSqlite($"Data Source={DbFile}");
    }

    public void EnsureIndexes()
    {
        try
        {
            // Turns on write-ahead logging and a 5000 ms busy wait before adding the Time index.
            // Any exception is swallowed, so a failure here never reaches the caller.
            Database.ExecuteSqlRaw("PRAGMA journal_mode=WAL; PRAGMA busy_timeout=5000;");
            Database.ExecuteSqlRaw("CREATE INDEX IF NOT EXISTS IX_Items_Time ON Items(Time);");
        }
        catch
        {
        }
    }

    public void DeleteAllData()
    {
        Database.CloseConnection(); // Microsoft.Data.Sqlite 3.1 keeps no pool: closing releases the file.

        if (File.Exists(DbFile))
        {
            File.Delete(DbFile);
        }

        string walFile = DbFile + "-wal";
        if (File.Exists(walFile))
        {
            File.Delete(walFile);
        }

        string shmFile = DbFile + "-shm";
        if (File.Exists(shmFile))
        {
            File.Delete(shmFile);
        }

        // Tables are recreated before EnsureIndexes runs because the index is built on the Items
        // table.
        Database.EnsureCreated();
        EnsureIndexes();
    }
}

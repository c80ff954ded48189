/*
 * Base for log tables that store rows of T in a SQLite file built from DataPath and DbName. Each
 * operation opens a fresh context through GetDb. The deleting and reading methods wrap their work
 * in CanAccess Wait and Release, so they exclude each other and any disconnect in effect. GetDb
 * creates the Time index once per file per process and records each indexed file in a shared
 * static set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Database;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Log.Filters;
using BOSCommon.References;
using Microsoft.EntityFrameworkCore;

namespace RenriLia.Tasks.Loggers.Database;

public abstract class LogTableBase<T> : BOSCommon.Database.DatabaseTable<T, DataLogDatabase<T>> where T : LogDataBase, IDbItem, new()
{
    public override DataLogDatabase<T> GetDb()
    {
        var db = new DataLogDatabase<T>(this.DataPath, this.DbName);
        // The unlocked check skips the lock on the common path, and the check inside the lock
        // stops two threads from indexing the same file. Paths that differ only in case count as
        // one file.
        if (this.DataPath != null && !s_indexedDatabases.Contains(db.DbFile))
        {
            lock (s_indexedDatabases)
            {
                if (!s_indexedDatabases.Contains(db.DbFile))
                {
                    db.EnsureIndexes();
                    s_indexedDatabases.Add(db.DbFile);
                }
            }
        }
        return db;
    }

    protected LogTableBase()
    {
    }

    protected LogTableBase(string dataPath, ValueReference valueReference)
    {
        this.DataPath = dataPath;
        this.InputValue = valueReference;
    }

    public string DataPath { get; set; }
    public ValueReference InputValue { get; set; }

    public string DbName = "Measurements2";

    // Tracks which database files have had indexes created during this session
    private static readonly HashSet<string> s_indexedDatabases = new(StringComparer.OrdinalIgnoreCase);

    public void DeleteOldDatabaseData(int daysToDeleteOldRecords)
    {
        // Nothing is deleted while the server is not started.
        if (!BOSCommon.Helpers.Instance.BOSServerInstance.Server.Started)
        {
            return;
        }
        CanAccess.Wait();
        try
        {
            using var db = GetDb();
            // With daysToDeleteOldRecords set to 30, rows whose Time is earlier than the current
            // local time minus 30 days are removed.
            var cutoff = DateTime.Now.AddDays(-daysToDeleteOldRecords);
            // EF Core 3.1 has no ExecuteDelete: the old rows are removed through the context.
            db.Set<T>().RemoveRange(db.Set<T>()
                .Where(x => x.Time < cutoff));
            db.SaveChanges();
        }
        finally
        {
            CanAccess.Release();
        }
    }

    private bool mDisconnected;

    /// <summary>
    /// Keeps every reader and writer out of the database file (for a backup or a restore) until
    /// ConnectDatabases.
    /// </summary>
    public void DisconnectDatabases()
    {
        CanAccess.Wait();
        // When a disconnect is already in effect, the slot just taken is given back at once. Each
        // disconnected period therefore keeps exactly one slot, and ConnectDatabases releases that
        // one.
        if (mDisconnected)
        {
            CanAccess.Release();
            return;
        }
        mDisconnected = true;
    }

    /// <summary>
    /// Lets readers and writers at the database file again after DisconnectDatabases.
    /// </summary>
    public void ConnectDatabases()
    {
        // Release happens only while a disconnect is in effect, so calling this without
        // DisconnectDatabases releases nothing.
        if (mDisconnected)
        {
            mDisconnected = false;
            CanAccess.Release();
        }
    }

    public void DeleteAllData()
    {
        CanAccess.Wait();
        try
        {
            using var db = GetDb();
            db.DeleteAllData();
        }
        finally
        {
            CanAccess.Release();
        }
    }

    public override List<T> GetItemsFiltered(LogFilter filter)
    {
        CanAccess.Wait();
        try
        {
            using var db = GetDb();
            // A MaxValue end or MinValue start means there is no bound on that side, and both
            // bounds are exclusive. Rows come newest ID first, so page 3 with a Limit of 50 skips
            // 100 rows and returns the next 50.
            bool dateTimeEnd = filter.EndTime != DateTime.MaxValue;
            bool dateTimeStart = filter.StartTime != DateTime.MinValue;
            return db.Set<T>()
                .AsNoTracking()
                .Where(data => dateTimeEnd ? data.Time < filter.EndTime : true)
                .Where(data => dateTimeStart ? data.Time > filter.StartTime : true)
                .OrderByDescending(x => x.ID)
                .Skip((filter.CurrentPage - 1) * filter.Limit)
                .Take(filter.Limit)
                .ToList();
        }
        finally
        {
            CanAccess.Release();
        }
    }
}

/*
 * Keeps one log's rows both in memory and in a JSON-lines file, so they survive restarts. The
 * constructor loads the file, Add numbers and appends each row, Get filters and pages the
 * in-memory rows, and ClearAsync empties both. All three share mRows, mLastId and mFileRows under
 * mLock. Rewrite, called from Add, Load and ClearAsync, relies on the lock being held or on the
 * constructor still running. Memory keeps only the newest MaxRows rows, while the file may grow to
 * twice that before Rewrite replaces it with the in-memory rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Log.Common;
using BOSCommon.Log.Filters;
using Newtonsoft.Json;

namespace BOSCommon.Log
{
    /// <summary>
    /// One log of the server: its newest <see cref="MaxRows"/> lines in memory, every line also
    /// appended to a JSON-lines file, which is read back on start and shortened when it grows to
    /// twice the limit.
    /// </summary>
    public class LogTable<T> where T : LogDataCommon, new()
    {
        private readonly object mLock = new object();
        private readonly List<T> mRows = new List<T>();
        /// <summary>
        /// Highest ID handed out or loaded; because Load resumes from the largest ID in the file,
        /// IDs keep rising across restarts.
        /// </summary>
        private long mLastId;
        /// <summary>
        /// Lines currently in the file, counted so that Add knows when to shorten it.
        /// </summary>
        private int mFileRows;

        public LogTable(string filePath, int maxRows)
        {
            FilePath = filePath;
            MaxRows = maxRows;
            Load();
        }

        public string FilePath { get; }

        public int MaxRows { get; }

        /// <summary>Numbers, stores and returns the line.</summary>
        public T Add(T row)
        {
            lock (mLock)
            {
                // In an empty table IDs start at 1.
                row.ID = ++mLastId;
                mRows.Add(row);
                if (mRows.Count > MaxRows)
                {
                    // Drops the oldest rows beyond MaxRows from the front.
                    mRows.RemoveRange(0, mRows.Count - MaxRows);
                }
                // With MaxRows 1000, the file grows by appends up to 2000 lines; the 2001st row
                // triggers Rewrite, which writes the newest 1000 rows, this one included, and
                // resets the count to 1000.
                if (++mFileRows > MaxRows * 2)
                {
                    Rewrite();
                }
                else
                {
                    File.AppendAllText(FilePath, JsonConvert.SerializeObject(row) + "\n", Encoding.UTF8);
                }
            }
            return row;
        }

        /// <summary>One page of the lines inside the filter's times that match its search text, newest first.</summary>
        public List<T> Get(LogFilter filter)
        {
            // A null filter means the LogFilter defaults.
            filter ??= new LogFilter();
            SearchFilter search = null;
            if (!string.IsNullOrWhiteSpace(filter.SearchText))
            {
                search = new SearchFilter();
                // Column names come from a new T, since they are the same for every row.
                search.SetSearchCriteria(filter.SearchText, new T().GetSearchColumns().Select(c => c.ColumnName));
            }
            lock (mLock)
            {
                // Newest first; both time bounds are exclusive, and MinValue or MaxValue switches
                // a bound off. Pages are 1-based, with page 0 or less treated as 1, so page 3 with
                // Limit 50 skips 100 matches.
                return Enumerable.Reverse(mRows)
                    .Where(r => filter.EndTime == DateTime.MaxValue || r.Time < filter.EndTime)
                    .Where(r => filter.StartTime == DateTime.MinValue || r.Time > filter.StartTime)
                    .Where(r => search == null || search.FilterMatch(r.GetSearchColumns()))
                    .Skip(Math.Max(filter.CurrentPage - 1, 0) * filter.Limit)
                    .Take(filter.Limit)
                    .ToList();
            }
        }

        /// <summary>Deletes every line, in memory and on disk.</summary>
        public Task ClearAsync()
        {
            // Runs on the thread pool so the file rewrite does not block the caller; Add and Get
            // wait on the lock meanwhile.
            return Task.Run(() =>
            {
                lock (mLock)
                {
                    mRows.Clear();
                    Rewrite();
                }
            });
        }

        private void Load()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadLines(FilePath))
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }
                T row;
                try
                {
                    row = JsonConvert.DeserializeObject<T>(line);
                }
                catch (JsonException)
                {
                    // A line cut short by a crash is skipped.
                    continue;
                }
                mRows.Add(row);
                // The largest ID seen, not the last one read, continues the numbering.
                mLastId = Math.Max(mLastId, row.ID);
                mFileRows++;
            }
            // A file holding more than MaxRows rows is cut to its newest rows and rewritten at
            // once.
            if (mRows.Count > MaxRows)
            {
                mRows.RemoveRange(0, mRows.Count - MaxRows);
                Rewrite();
            }
        }

        private void Rewrite()
        {
            // Writes a temporary file first and then moves it over the log, so a failure while
            // writing leaves the existing log untouched.
            string temporary = FilePath + ".tmp";
            // Written without a byte-order mark, one JSON object per line, which is the format
            // Load reads.
            File.WriteAllLines(temporary, mRows.Select(r => JsonConvert.SerializeObject(r)), new UTF8Encoding(false));
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            File.Move(temporary, FilePath);
            // The file now matches memory, so the line count restarts from the row count.
            mFileRows = mRows.Count;
        }
    }
}

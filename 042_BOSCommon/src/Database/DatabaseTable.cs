using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Log.Filters;
using Microsoft.EntityFrameworkCore;

namespace BOSCommon.Database
{
    /// <summary>
    /// A table of <typeparamref name="T"/> rows kept in the database that <see cref="GetDb"/> opens;
    /// writes made here wait on <see cref="CanAccess"/>, one at a time.
    /// </summary>
    public abstract class DatabaseTable<T, TDb> where T : class, IDbItem, new() where TDb : DbContext
    {
        /// <summary>
        /// Held by every reader and writer of this table for the length of one call.
        /// </summary>
        protected readonly SemaphoreSlim CanAccess = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Opens a new context on the table's database; the caller disposes it.
        /// </summary>
        public abstract TDb GetDb();

        /// <summary>
        /// One page of rows matching the filter, newest first.
        /// </summary>
        public abstract List<T> GetItemsFiltered(LogFilter filter);

        /// <summary>
        /// Creates the database file and its tables when they are missing.
        /// </summary>
        public void EnsureCreated()
        {
            CanAccess.Wait();
            try
            {
                using (TDb db = GetDb())
                {
                    db.Database.EnsureCreated();
                }
            }
            finally
            {
                CanAccess.Release();
            }
        }

        /// <summary>
        /// Adds the row and saves it; its ID is set when this returns.
        /// </summary>
        public async Task AddItemAsync(T item, CancellationToken cancellationToken = default)
        {
            await CanAccess.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // EF Core 3.1's async calls fail under Mono (Mono's ValueTask is not the one EF Core
                // was built against), so the write runs synchronously on the thread pool.
                await Task.Run(() =>
                {
                    using (TDb db = GetDb())
                    {
                        db.Set<T>().Add(item);
                        db.SaveChanges();
                    }
                }, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                CanAccess.Release();
            }
        }
    }
}

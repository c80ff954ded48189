// Stands in for Knx.Falcon's helper that walks an asynchronous sequence.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Knx.Falcon
{
    /// <summary>Helpers for asynchronous sequences.</summary>
    public static class Async
    {
        /// <summary>Runs the action on each item as it comes, until the sequence ends.</summary>
        public static async Task ForEach<T>(IAsyncEnumerable<T> source, Action<T> action)
        {
            await using var items = source.GetAsyncEnumerator();
            while (await items.MoveNextAsync())
            {
                action(items.Current);
            }
        }
    }
}

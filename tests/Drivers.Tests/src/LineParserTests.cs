/*
 * Feeds byte chunks to the driver parsers and records each message they pass on. The tests check
 * how messages are split within a chunk and across chunks. ParseAsync passes every chunk to the
 * same parser instance, so a partly received message carries over to the next chunk. Sink records
 * whatever reaches OnReceiveAsync and ignores writes.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using Xunit;

namespace Drivers.Tests
{
    public class LineParserTests
    {
        /// <summary>Collects what the parser hands on.</summary>
        private sealed class Sink : DriverBaseParser
        {
            public Sink() : base(null) { }

            public List<string> Lines { get; } = new List<string>();

            public override Task OnReceiveAsync(byte[] data)
            {
                Lines.Add(Encoding.ASCII.GetString(data));
                return Task.CompletedTask;
            }

            protected override Task WriteBytesAsync(byte[] data, System.Threading.CancellationToken ct) => Task.CompletedTask;
        }

        private static async Task<List<string>> ParseAsync(ParserBase parser, params string[] chunks)
        {
            var sink = new Sink();
            foreach (var chunk in chunks)
            {
                var bytes = Encoding.ASCII.GetBytes(chunk);
                await parser.ParseAsync(sink, bytes, bytes.Length);
            }

            return sink.Lines;
        }

        [Fact]
        public async Task Lines_split_across_chunks_come_out_whole_without_the_end_bytes()
        {
            // The empty line between two LFs comes out as an empty string instead of being
            // skipped.
            var lines = await ParseAsync(new LineParser(new byte[] { 10 }), "RESULT", " OK\nRCV_COM tv,po", "wer\n\nVERSION 1\n");
            Assert.Equal(new[] { "RESULT OK", "RCV_COM tv,power", "", "VERSION 1" }, lines);
        }

        [Fact]
        public async Task Several_end_bytes_must_all_arrive()
        {
            // When the end is CR LF, a lone CR stays inside the line. The trailing rest never gets
            // its end bytes, so it is never passed on.
            var lines = await ParseAsync(new LineParser(new byte[] { 13, 10 }), "OK\r", "\nA\rB\r\n", "rest");
            Assert.Equal(new[] { "OK", "A\rB" }, lines);
        }

        [Fact]
        public async Task A_single_end_byte_constructor_works_like_the_array()
        {
            // The text after the CR has no end byte, so it stays buffered.
            var lines = await ParseAsync(new LineParser(13), "completeir,1:1,1\rbusyIR");
            Assert.Equal(new[] { "completeir,1:1,1" }, lines);
        }

        [Fact]
        public async Task No_end_bytes_hands_on_each_chunk()
        {
            // With no end bytes, each chunk is passed on as it arrives and chunks are never
            // joined.
            var lines = await ParseAsync(new LineParser(new byte[0]), "ab", "c");
            Assert.Equal(new[] { "ab", "c" }, lines);
        }

        [Fact]
        public async Task Json_objects_are_cut_at_their_closing_brace()
        {
            // Text before the first brace is dropped, and a brace inside a string value does not
            // close the object. The second object is split across two chunks and still comes out
            // whole.
            var lines = await ParseAsync(new JsonObjectParser(), "xx{\"a\":{\"b\":\"}\"}}{\"c\"", ":1}");
            Assert.Equal(new[] { "{\"a\":{\"b\":\"}\"}}", "{\"c\":1}" }, lines);
        }
    }
}

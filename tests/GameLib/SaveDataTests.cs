// Tests of GameLib's save rules: TypedWriter/TypedReader with the Flab checksum, and the top-score lists.
using System;
using System.IO;
using GameLib;
using GameLib.IO;
using GameLib.TopScore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.GameLib
{
    /// <summary>
    /// Each test writes and reads through in-memory streams, so nothing touches the file system.
    /// </summary>
    public class SaveDataTests
    {
        // writes every type the game saves, then the checksum, as SaveGame does
        private static byte[] writeAll()
        {
            MemoryStream sout = new MemoryStream();
            // The version passed here, 3, is what the reader later exposes as r.Version.
            TypedWriter w = new TypedWriter(sout, 3);
            // Nulls are written for string and array values and must come back as null in the same
            // position.
            w.write(12345); w.write("doodle"); w.write((string)null); w.write((byte)7); w.write(true); w.write(1.5f);
            w.write(TimeSpan.FromSeconds(42)); w.write(new Point(3, -4)); w.write(new Vector2(0.25f, 8));
            w.write(new byte[] { 1, 2, 3 }); w.write((byte[])null); w.write(new bool[] { true, false });
            w.write(new TimeSpan[] { TimeSpan.FromTicks(99) }); w.write(new Color[] { Color.Red, new Color(1, 2, 3, 4) });
            w.write((Color[])null);
            // Flab is read before the cast, so it covers every value written so far but not this
            // trailing int.
            w.write((int)w.Flab);
            return sout.ToArray();
        }

        // reads it back as the game does; returns the first value, or -1 if the checksum did not match
        private static int readAll(byte[] data, Color[] colorBuffer)
        {
            TypedReader r = new TypedReader(new MemoryStream(data));
            Assert.Equal(3, r.Version);
            int first = r.readInt();
            Assert.Equal("doodle", r.readString()); Assert.Null(r.readString()); Assert.Equal(7, r.readByte());
            Assert.True(r.readBool()); Assert.Equal(1.5f, r.readFloat()); Assert.Equal(TimeSpan.FromSeconds(42), r.readTimeSpan());
            Assert.Equal(new Point(3, -4), r.readPoint()); Assert.Equal(new Vector2(0.25f, 8), r.readVector2());
            Assert.Equal(new byte[] { 1, 2, 3 }, r.readBytes()); Assert.Null(r.readBytes());
            Assert.Equal(new bool[] { true, false }, r.readBools()); Assert.Equal(99, r.readTimeSpans()[0].Ticks);
            // readColors fills and returns the caller's buffer rather than a new array, which is
            // why the test hands it a two-slot buffer for the two saved colours.
            Assert.Same(colorBuffer, r.readColors(colorBuffer));
            Assert.Equal(new Color(1, 2, 3, 4), colorBuffer[1]);
            // The null colour array is stepped over, leaving the stream at the stored checksum.
            r.skipColors();
            // C# evaluates r.Flab before readInt, so the reader's running checksum also excludes
            // the stored one and the two compare like for like.
            return r.Flab == (uint)r.readInt() ? first : -1;
        }

        [Fact]
        public void typedRoundTripKeepsValuesAndChecksumAndDetectsTampering()
        {
            byte[] data = writeAll();
            Assert.Equal(12345, readAll(data, new Color[2]));

            byte[] tampered = (byte[])data.Clone();
            // The flipped bit still reads as a valid int, so only the checksum comparison can
            // catch it.
            tampered[12] ^= 1;                     // a byte of the first int value (after the version)
            Assert.Equal(-1, readAll(tampered, new Color[2]));

            tampered = (byte[])data.Clone();
            // The reader checks tags, so a corrupt one throws instead of yielding a wrong value.
            tampered[9] = (byte)'x';               // the type tag of the first value
            Assert.Throws<IOException>(() => readAll(tampered, new Color[2]));
        }

        /// <summary>
        /// compareTo is positive when this entry has the smaller time: this 3 against other 5 gives
        /// 2, so lower times rank first, as b3 before a5 shows.
        /// </summary>
        private class TimeEntry : TopScoreEntry
        {
            public int mTime;
            public TimeEntry(string name, int time) : base(name) { mTime = time; }
            public TimeEntry(TypedReader reader) : base(reader) { mTime = reader.readInt(); }
            public override void write(TypedWriter writer) { base.write(writer); writer.write(mTime); }
            public override int compareTo(TopScoreEntry other) { return ((TimeEntry)other).mTime - mTime; }
        }

        private class TimeList : TopScoreList
        {
            /// <summary>
            /// The 3 is the capacity: after four accepted adds only three entries remain.
            /// </summary>
            public TimeList() : base(3, false) { }
            public TimeList(TypedReader reader) : base(reader) { }
            protected override TopScoreEntry readEntry(TypedReader reader) { return new TimeEntry(reader); }
        }

        /// <summary>
        /// Keeps saved bytes in memory; load returns null while nothing has been saved, and a fresh
        /// container then starts with empty lists.
        /// </summary>
        private class MemoryStorage : SavedDataBase.IStorageProcessor
        {
            public byte[] mData;
            public Stream performDataLoad(SavedDataBase data)
            {
                if (mData == null) return null;
                MemoryStream sin = new MemoryStream(mData);
                data.loadData(sin);
                return sin;
            }
            public Stream performDataSave(SavedDataBase data)
            {
                MemoryStream sout = new MemoryStream();
                data.saveData(sout);
                // ToArray copies the bytes, so a later Tops over the same storage reloads exactly
                // what saveData wrote.
                mData = sout.ToArray();
                return sout;
            }
        }

        private class Tops : TopScoreListContainer
        {
            /// <summary>
            /// There are two lists, but add only uses index 1, so list 0 stays empty and its best
            /// entry is null.
            /// </summary>
            public Tops(MemoryStorage storage) : base("tops.sav", "tops", null, storage) { }
            protected override int getListCount() { return 2; }
            protected override int getDataVersion() { return 0; }
            protected override TopScoreList createList(int index) { return new TimeList(); }
            protected override TopScoreList readList(TypedReader reader) { return new TimeList(reader); }
            public bool add(string name, int time) { return addEntry(1, new TimeEntry(name, time)); }
        }

        private static string page(Tops tops, int firstIndex)
        {
            TimeEntry[] entries = new TimeEntry[3];
            tops.fillPage(1, firstIndex, entries);
            // fillPage leaves slots past the end of the list null, shown here as a dash.
            return string.Join(",", Array.ConvertAll(entries, e => e == null ? "-" : e.PlayerName + e.mTime));
        }

        [Fact]
        public void topScoresKeepBestFirstAcceptOnlyBetterAndPage()
        {
            MemoryStorage storage = new MemoryStorage();
            Tops tops = new Tops(storage);
            Assert.Null(tops.getBestEntry(1));
            Assert.True(tops.add("a", 5) && tops.add("b", 3) && tops.add("c", 9));
            Assert.Equal("b3,a5,c9", page(tops, 0));
            Assert.True(tops.wouldAcceptEntry(1, new TimeEntry("test", 7)));
            Assert.True(tops.add("d", 7));                 // pushes c9 out of the full list
            // The full list now ends at d7, so 8 is worse than every kept time and is refused,
            // both by this check and by add.
            Assert.False(tops.wouldAcceptEntry(1, new TimeEntry("test", 8)));
            Assert.False(tops.add("e", 8));
            Assert.False(tops.add(null, 1));               // illegal entry
            // Paging from index 1 skips b3; the list holds three entries, so the third slot is
            // empty.
            Assert.Equal("a5,d7,-", page(tops, 1));
            Assert.Equal("b", tops.getBestEntry(1).PlayerName);
            Assert.Null(tops.getBestEntry(0));

            tops.saveData();
            Assert.Equal("b3,a5,d7", page(new Tops(storage), 0));
        }
    }
}

// GameLib.IO: reads what TypedWriter wrote, checking every type tag and computing the same Flab checksum.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.IO
{
    /// <summary>
    /// The reader of TypedWriter's format: each read checks the type tag
    /// written before the value and throws an IOException if it differs.
    /// </summary>
    public class TypedReader
    {
        /// <summary>The binary reader that is wrapped.</summary>
        protected BinaryReader mReader;
        private uint mFlab;
        private int mVersion;

        public int Version
        {
            get { return mVersion; }
        }

        /// <summary>The checksum of everything read so far (equals TypedWriter.Flab after the same writes).</summary>
        public uint Flab
        {
            get { return mFlab; }
        }

        /// <summary>
        /// Initializes a new TypedReader and reads the version of the object format.
        /// </summary>
        /// <param name="sin">The stream to read from.</param>
        public TypedReader(Stream sin)
        {
            mReader = new BinaryReader(sin);
            mFlab = 0xFFFFFFFF;
            mVersion = this.readInt();
            mFlab = SaveWorker.flint(mFlab, mVersion);
        }

        /// <summary>Reads the type tag; returns false if it is the tag of a null value.</summary>
        private bool readType(String type, bool nullable)
        {
            String tag = mReader.ReadString();
            if (tag == type)
            {
                return true;
            }
            if (nullable && tag == type + "/null")
            {
                return false;
            }
            throw new IOException("Expected " + type + " but found " + tag);
        }

        public String readString()
        {
            if (!readType("String", true))
            {
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_ST_N);
                return null;
            }
            String v = mReader.ReadString();
            mFlab = SaveWorker.flint(mFlab, v);
            return v;
        }

        public byte readByte()
        {
            readType("byte", false);
            byte v = mReader.ReadByte();
            mFlab = SaveWorker.flint(mFlab, v);
            return v;
        }

        public int readInt()
        {
            readType("int", false);
            int v = mReader.ReadInt32();
            mFlab = SaveWorker.flint(mFlab, v);
            return v;
        }

        public bool readBool()
        {
            readType("bool", false);
            bool v = mReader.ReadBoolean();
            mFlab = SaveWorker.flint(mFlab, v ? SaveWorker.FL_BO_T : SaveWorker.FL_BO_F);
            return v;
        }

        public float readFloat()
        {
            readType("float", false);
            float v = mReader.ReadSingle();
            mFlab = SaveWorker.flint(mFlab, v);
            return v;
        }

        public TimeSpan readTimeSpan()
        {
            readType("TimeSpan", false);
            long ticks = mReader.ReadInt64();
            mFlab = SaveWorker.flint(mFlab, ticks);
            return new TimeSpan(ticks);
        }

        public Point readPoint()
        {
            readType("Point", false);
            Point v = new Point();
            v.X = mReader.ReadInt32();
            v.Y = mReader.ReadInt32();
            mFlab = SaveWorker.flint(mFlab, v.Y);
            mFlab = SaveWorker.flint(mFlab, v.X);
            return v;
        }

        public Vector2 readVector2()
        {
            readType("Vector2", false);
            Vector2 v = new Vector2();
            v.X = mReader.ReadSingle();
            v.Y = mReader.ReadSingle();
            mFlab = SaveWorker.flint(mFlab, v.X);
            mFlab = SaveWorker.flint(mFlab, v.Y);
            return v;
        }

        public byte[] readBytes()
        {
            if (!readType("byte[]", true))
            {
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_BYA_N);
                return null;
            }
            int length = mReader.ReadInt32();
            mFlab = SaveWorker.flint(mFlab, length);
            byte[] v = mReader.ReadBytes(length);
            mFlab = SaveWorker.flint(mFlab, v);
            return v;
        }

        public bool[] readBools()
        {
            if (!readType("bool[]", true))
            {
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_BOA_N);
                return null;
            }
            bool[] v = new bool[mReader.ReadInt32()];
            mFlab = SaveWorker.flint(mFlab, v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = mReader.ReadBoolean();
                mFlab = SaveWorker.flint(mFlab, v[i] ? SaveWorker.FL_BOA_T : SaveWorker.FL_BOA_F);
            }
            return v;
        }

        public TimeSpan[] readTimeSpans()
        {
            if (!readType("TimeSpan[]", true))
            {
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_TSA_N);
                return null;
            }
            TimeSpan[] v = new TimeSpan[mReader.ReadInt32()];
            mFlab = SaveWorker.flint(mFlab, v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                long ticks = mReader.ReadInt64();
                mFlab = SaveWorker.flint(mFlab, ticks);
                v[i] = new TimeSpan(ticks);
            }
            return v;
        }

        /// <summary>
        /// Reads an array of Colors into buffer if it has the stored length, else into a new array.
        /// </summary>
        public Color[] readColors(Color[] buffer)
        {
            if (!readType("Color[]", true))
            {
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_COA_N);
                return null;
            }
            int length = mReader.ReadInt32();
            mFlab = SaveWorker.flint(mFlab, length);
            Color[] v = (buffer != null && buffer.Length == length) ? buffer : new Color[length];
            for (int i = 0; i < length; i++)
            {
                uint packed = mReader.ReadUInt32();
                mFlab = SaveWorker.flint(mFlab, (long)packed);
                v[i].PackedValue = packed;
            }
            return v;
        }

        /// <summary>Reads past an array of Colors (the checksum still counts it).</summary>
        public void skipColors()
        {
            readColors(null);
        }
    }
}

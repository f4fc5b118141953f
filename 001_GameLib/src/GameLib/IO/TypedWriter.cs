using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLib.IO
{
    /// <summary>
    /// A stream writer that encodes the data type for every value to make
    /// sure that we read exactly what we have written. If sth. goes wrong,
    /// the reader will throw an exception.
    /// </summary>
    public class TypedWriter
    {
        /// <summary>The binary writer that is wrapped.</summary>
        protected BinaryWriter mWriter;
        /// <summary>
        /// Running value over every written value in write order. Type tags are not included.
        /// </summary>
        private uint mFlab;

        public uint Flab
        {
            get { return mFlab; }
        }

        /// <summary>
        /// Initializes a new TypedWriter to write to the given stream.
        /// Each object writer first writes the version.
        /// </summary>
        /// <param name="sout">The stream to write to.</param>
        /// <param name="version">The version of the object format.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     sout is null
        /// </exception>
        public TypedWriter(Stream sout, int version)
        {
            mWriter = new BinaryWriter(sout);
            // Every stream starts from the same seed, so equal data gives an equal Flab.
            mFlab = 0xFFFFFFFF;
            this.write(version);
            // The version is folded twice: once inside write(int) and once here. Removing either
            // one changes every Flab.
            mFlab = SaveWorker.flint(mFlab, (int)version);
        }

        /// <summary>Writes the given string value to the stream.</summary>
        public void write(String v)
        {
            if (v == null)
            {
                // A null uses its own tag and marker, so it differs from an empty string. An empty
                // string folds nothing.
                mWriter.Write("String/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_ST_N);
                return;
            }
            mWriter.Write("String");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given byte value to the stream.</summary>
        public void write(byte v)
        {
            mWriter.Write("byte");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given int value to the stream.</summary>
        public void write(int v)
        {
            mWriter.Write("int");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given long value to the stream.</summary>
        public void write(long v)
        {
            mWriter.Write("long");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given boolean value to the stream.</summary>
        public void write(bool v)
        {
            mWriter.Write("bool");
            mWriter.Write(v);
            // Booleans fold one of two marker bytes instead of the raw value.
            mFlab = SaveWorker.flint(mFlab, v ? SaveWorker.FL_BO_T : SaveWorker.FL_BO_F);
        }
        
        /// <summary>Writes the given float value to the stream.</summary>
        public void write(float v)
        {
            mWriter.Write("float");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given double value to the stream.</summary>
        public void write(double v)
        {
            mWriter.Write("double");
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given TimeSpan value to the stream.</summary>
        public void write(TimeSpan v)
        {
            mWriter.Write("TimeSpan");
            mWriter.Write(v.Ticks);
            mFlab = SaveWorker.flint(mFlab, v.Ticks);
        }

        /// <summary>Writes the given Color value to the stream.</summary>
        public void write(Color v)
        {
            mWriter.Write("Color");
            mWriter.Write(v.PackedValue);
            // PackedValue is cast to long, so it goes through the 8-byte fold.
            mFlab = SaveWorker.flint(mFlab, (long)v.PackedValue);
        }
        
        /// <summary>Writes the given Point value to the stream.</summary>
        public void write(Point v)
        {
            mWriter.Write("Point");
            mWriter.Write(v.X);
            mWriter.Write(v.Y);
            // Written X then Y but folded Y then X. Vector2 below folds X then Y.
            mFlab = SaveWorker.flint(mFlab, v.Y);
            mFlab = SaveWorker.flint(mFlab, v.X);
        }

        /// <summary>Writes the given Vector2 value to the stream.</summary>
        public void write(Vector2 v)
        {
            mWriter.Write("Vector2");
            mWriter.Write(v.X);
            mWriter.Write(v.Y);
            mFlab = SaveWorker.flint(mFlab, v.X);
            mFlab = SaveWorker.flint(mFlab, v.Y);
        }

        /// <summary>Writes the given array of bytes to the stream.</summary>
        public void write(byte[] v)
        {
            if (v == null)
            {
                mWriter.Write("byte[]/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_BYA_N);
                return;
            }
            mWriter.Write("byte[]");
            mWriter.Write(v.Length);
            // The length is folded before the contents, so an empty array and null give different
            // values.
            mFlab = SaveWorker.flint(mFlab, v.Length);
            mWriter.Write(v);
            mFlab = SaveWorker.flint(mFlab, v);
        }

        /// <summary>Writes the given array of booleans to the stream.</summary>
        public void write(bool[] v)
        {
            if (v == null)
            {
                mWriter.Write("bool[]/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_BOA_N);
                return;
            }
            mWriter.Write("bool[]");
            mWriter.Write(v.Length);
            mFlab = SaveWorker.flint(mFlab, v.Length);
            foreach (bool val in v)
            {
                mWriter.Write(val);
                // Array elements use their own markers, distinct from the single-bool ones.
                mFlab = SaveWorker.flint(mFlab, val ? SaveWorker.FL_BOA_T : SaveWorker.FL_BOA_F);
            }
        }

        /// <summary>Writes the given array of TimeSpans to the stream.</summary>
        public void write(TimeSpan[] v)
        {
            if (v == null)
            {
                mWriter.Write("TimeSpan[]/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_TSA_N);
                return;
            }
            mWriter.Write("TimeSpan[]");
            mWriter.Write(v.Length);
            mFlab = SaveWorker.flint(mFlab, v.Length);
            foreach (TimeSpan val in v)
            {
                mWriter.Write(val.Ticks);
                mFlab = SaveWorker.flint(mFlab, val.Ticks);
            }
        }

        /// <summary>Writes the given array of Colors to the stream.</summary>
        public void write(Color[] v)
        {
            if (v == null)
            {
                mWriter.Write("Color[]/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_COA_N);
                return;
            }
            mWriter.Write("Color[]");
            mWriter.Write(v.Length);
            mFlab = SaveWorker.flint(mFlab, v.Length);
            foreach (Color val in v)
            {
                mWriter.Write(val.PackedValue);
                mFlab = SaveWorker.flint(mFlab, (long)val.PackedValue);
            }
        }

        /// <summary>Writes the given list of Strings to the stream.</summary>
        public void write(List<String> v)
        {
            if (v == null)
            {
                mWriter.Write("List<string>/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_STL_N);
                return;
            }
            mWriter.Write("List<string>");
            mWriter.Write(v.Count);
            mFlab = SaveWorker.flint(mFlab, v.Count);
            foreach (String val in v)
            {
                // Elements carry no per-item tag. A null element makes BinaryWriter.Write throw.
                mWriter.Write(val);
                mFlab = SaveWorker.flint(mFlab, val);
            }
        }

        /// <summary>Writes the given list of ints to the stream.</summary>
        public void write(List<int> v)
        {
            if (v == null)
            {
                mWriter.Write("List<int>/null");
                mFlab = SaveWorker.flint(mFlab, SaveWorker.FL_INL_N);
                return;
            }
            mWriter.Write("List<int>");
            mWriter.Write(v.Count);
            mFlab = SaveWorker.flint(mFlab, v.Count);
            foreach (int val in v)
            {
                mWriter.Write(val);
                mFlab = SaveWorker.flint(mFlab, val);
            }
        }
    }

    public class TypedMemoryWriter : TypedWriter
    {
        public TypedMemoryWriter(int version) : base(new MemoryStream(), version)
        {
        }

        public byte[] toArray()
        {
            // The cast holds because the base constructor was given a MemoryStream. ToArray
            // returns the whole content regardless of position.
            return ((MemoryStream)mWriter.BaseStream).ToArray();
        }
    }
}

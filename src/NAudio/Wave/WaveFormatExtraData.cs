/*
 * A wave format header followed by up to 100 bytes of codec-specific data. These bytes are read
 * and written after the base fields, with the count taken from the inherited extraSize. The fixed
 * 100-byte array and Pack = 2 let the type marshal as one inline block.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace NAudio.Wave
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class WaveFormatExtraData : WaveFormat
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        byte[] extraData = new byte[100];
        internal WaveFormatExtraData()
        {

        }

        public WaveFormatExtraData(BinaryReader reader)
            : base(reader)
        {
            ReadExtraData(reader);
        }

        public byte[] ExtraData
        {
            get { return extraData; }
        }

        internal void ReadExtraData(BinaryReader reader)
        {
            // An extraSize above 100 throws before any byte is read, so the fixed array is never
            // overrun.
            if (this.extraSize > extraData.Length)
            {
                throw new InvalidDataException("Extra data size exceeds buffer length");
            }
            if (this.extraSize > 0)
            {
                reader.Read(extraData, 0, this.extraSize);
            }
        }

        public override void Serialize(BinaryWriter writer)
        {
            base.Serialize(writer);
            if (this.extraSize > 0)
            {
                // Only the first extraSize bytes are written; the rest of the 100-byte array is
                // never written out.
                writer.Write(extraData, 0, this.extraSize);
            }
        }

    }
}

/*
 * Unpacks 7z archives into a folder through SharpCompress, and decodes raw LZMA buffers with the
 * SevenZip LZMA decoder, either in memory or in place over a file.
 */
using System;
using System.IO;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using SharpCompress.Readers;
using UnityEngine;

namespace SevenZip
{
    /// <summary>
    /// 7z解压；LZMA数据为 5字节属性 + 8字节长度(小端，-1为未知) + 压缩数据
    /// </summary>
    public class SevenZipHelper
    {
        // 解压7z包到目录
        public static void UnzipMemory(Stream stream, string folder)
        {
            // Every entry is written with its full relative path under folder, replacing any file
            // already there.
            using (SevenZipArchive archive = SevenZipArchive.Open(stream, new ReaderOptions()))
            using (IReader reader = archive.ExtractAllEntries())
            {
                reader.WriteAllToDirectory(folder, new ExtractionOptions() { ExtractFullPath = true, Overwrite = true });
            }
        }

        public static byte[] UnzipBuffer(byte[] buffer, bool isLog)
        {
            MemoryStream input = new MemoryStream(buffer);
            MemoryStream output = new MemoryStream();

            byte[] properties = new byte[5];
            if (input.Read(properties, 0, 5) != 5)
                throw new Exception("input .lzma is too short");
            Compression.LZMA.Decoder decoder = new Compression.LZMA.Decoder();
            decoder.SetDecoderProperties(properties);

            long outSize = 0;
            for (int i = 0; i < 8; i++)
            {
                int v = input.ReadByte();
                if (v < 0)
                    throw new Exception("Can't Read 1");
                // The 8 size bytes are read low byte first: the bytes 00 10 00 00 00 00 00 00 give
                // 0x1000, or 4096.
                outSize |= ((long)(byte)v) << (8 * i);
            }
            // All bytes after the 13-byte header are passed as the compressed input.
            decoder.Code(input, output, input.Length - input.Position, outSize, null);

            if (isLog)
            {
                Debug.Log("UnzipBuffer " + buffer.Length + " -> " + output.Length);
            }
            return output.ToArray();
        }

        // 解压后覆盖原文件
        public static void UnzipToSameNameFile(string path)
        {
            // The whole file is read into memory before it is overwritten, so a decoding exception
            // leaves the file as it was.
            File.WriteAllBytes(path, UnzipBuffer(File.ReadAllBytes(path), false));
        }
    }
}

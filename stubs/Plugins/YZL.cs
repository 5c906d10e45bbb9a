// Stand-in for the YZL.Compress plug-in (LZMA file compression and the UPK folder pack), written from
// ResourceManager's calls. The "Async" methods do the work at once on the caller's thread (so a frame-stepped
// player sees them finish on the next Update) and report progress through the callback; the last call,
// (fileSize, fileSize), comes only after the output is complete and closed.
// LZMA file layout: 5 property bytes, 8-byte little-endian uncompressed size, then the LZMA stream
// (via the served SharpCompress package). UPK layout (this stand-in's own): int32 file count, then per file
// its '/'-separated relative path (BinaryWriter string: length-prefixed UTF-8), int64 length, the bytes.
using System;
using System.Collections.Generic;
using System.IO;
using SharpCompress.Compressors.LZMA;
using YZL.Compress.Info;

namespace YZL.Compress.Info
{
    public delegate void ProgressDelegate(long fileSize, long processSize);
}

namespace YZL.Compress.LZMA
{
    public class LZMAFile
    {
        public static void CompressAsync(string inpath, string outpath, ProgressDelegate progress)
        {
            using (FileStream input = File.OpenRead(inpath))
            using (FileStream output = File.Create(outpath))
            {
                long size = input.Length;
                using (LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, output))
                {
                    output.Write(lzma.Properties, 0, 5);
                    output.Write(BitConverter.GetBytes(size), 0, 8);
                    Copy(input, lzma, size, progress);
                }
            }
            Done(progress, new FileInfo(inpath).Length);
        }

        public static void DeCompressAsync(string inpath, string outpath, ProgressDelegate progress)
        {
            long size;
            using (FileStream input = File.OpenRead(inpath))
            using (FileStream output = File.Create(outpath))
            {
                byte[] props = new byte[5], len = new byte[8];
                if (input.Read(props, 0, 5) != 5 || input.Read(len, 0, 8) != 8) throw new InvalidDataException("LZMA header too short: " + inpath);
                size = BitConverter.ToInt64(len, 0);
                using (LzmaStream lzma = new LzmaStream(props, input, input.Length - 13, size))
                    Copy(lzma, output, size, progress);
            }
            Done(progress, size);
        }

        // Copies up to size bytes (size < 0: to the end), reporting progress below completion.
        static void Copy(Stream from, Stream to, long size, ProgressDelegate progress)
        {
            byte[] buf = new byte[1 << 16];
            long done = 0;
            while (size < 0 || done < size)
            {
                int n = from.Read(buf, 0, size < 0 ? buf.Length : (int)Math.Min(buf.Length, size - done));
                if (n <= 0) break;
                to.Write(buf, 0, n);
                done += n;
                if (progress != null && done < size) progress(size, done);
            }
            if (size >= 0 && done != size) throw new InvalidDataException("LZMA stream ended at " + done + " of " + size + " bytes");
        }

        // Completion: processSize == fileSize (an empty file reports 1 of 1, so progress = now/all is 1).
        internal static void Done(ProgressDelegate progress, long size)
        {
            if (progress == null) return;
            if (size <= 0) size = 1;
            progress(size, size);
        }
    }
}

namespace YZL.Compress.UPK
{
    public class UPKFolder
    {
        public static void PackFolderAsync(string inpath, string outpath, ProgressDelegate progress)
        {
            string root = Path.GetFullPath(inpath);
            string[] files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            long total = 0, done = 0;
            foreach (string f in files) total += new FileInfo(f).Length;
            using (BinaryWriter w = new BinaryWriter(File.Create(outpath)))
            {
                w.Write(files.Length);
                foreach (string f in files)
                {
                    byte[] data = File.ReadAllBytes(f);
                    w.Write(Path.GetRelativePath(root, f).Replace('\\', '/'));
                    w.Write((long)data.Length);
                    w.Write(data);
                    done += data.Length;
                    if (progress != null && done < total) progress(total, done);
                }
            }
            YZL.Compress.LZMA.LZMAFile.Done(progress, total);
        }

        public static void UnPackFolderAsync(string inpath, string outpath, ProgressDelegate progress)
        {
            long total = 0, done = 0;
            using (BinaryReader r = new BinaryReader(File.OpenRead(inpath)))
            {
                total = r.BaseStream.Length;
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string rel = r.ReadString();
                    long len = r.ReadInt64();
                    string path = Path.Combine(outpath, rel);
                    string dir = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    File.WriteAllBytes(path, r.ReadBytes(checked((int)len)));
                    done = r.BaseStream.Position;
                    if (progress != null && done < total) progress(total, done);
                }
            }
            YZL.Compress.LZMA.LZMAFile.Done(progress, total);
        }
    }
}

/*
 * Loads a ROM image from a zip archive and tells zip files apart from raw images. load checks at
 * most the first 10 entries. It returns the bytes of the first entry whose string form contains
 * one of the listed extensions and whose reported size is at most 64 MB. If no entry qualifies, or
 * reading the entry list fails, it closes both streams and throws.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace everdrive3x.Misc
{
    class ZipFile
    {
        public static byte[] load(String filename)
        {
            FileStream file = File.OpenRead(filename);
            byte[] file_r = null;

            ZipInputStream zip = new ZipInputStream(file);
            ZipEntry entry = null;

            for (int i = 0; i < 10; i++)
            {
                try
                {
                    entry = zip.GetNextEntry();
                }
                catch (Exception)
                {
                    break;
                }

                // Null means the archive has no more entries.
                if (entry == null) break;

                if (entry.ToString().Contains(".bin") || 
                    entry.ToString().Contains(".smd") ||
                    entry.ToString().Contains(".gen") ||
                    entry.ToString().Contains(".smc") ||
                    entry.ToString().Contains(".v64") ||
                    entry.ToString().Contains(".z64") ||
                    entry.ToString().Contains(".rom"))
                {
                    // A matching entry that is too large is skipped, and the scan moves on to the
                    // next entry.
                    if (zip.Length <= (64 * 1024 * 1024)) // size limit ~ 64 MBytes
                    {
                        file_r = new byte[zip.Length];
                        try
                        {
                            zip.Read(file_r, 0, file_r.Length);
                        }
                        finally
                        {
                            zip.Close();
                            file.Close();
                        }
                        return file_r;
                    }
                }
            }

            zip.Close();
            file.Close();
            throw new Exception("zip: rom not found");
        }

      public static bool isZip(String filename)
        {
            FileStream file = File.OpenRead(filename);
            // Checks PK 03 04 in order. The && chain stops reading at the first mismatch, and an
            // empty file fails at once because ReadByte returns -1.
            if (file.ReadByte() == 'P' &&
                file.ReadByte() == 'K' &&
                file.ReadByte() == 0x3 &&
                file.ReadByte() == 0x4)
            {
                file.Close();
                return true;
            }
            file.Close();
            return false;
        }
    }
}

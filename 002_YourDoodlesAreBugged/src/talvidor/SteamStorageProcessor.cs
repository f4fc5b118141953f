/*
 * Loads and saves GameLib saved data through the Steam wrapper's file calls instead of local
 * files. A load asks for the file size, reads that many bytes into a buffer and lets the
 * saved-data object parse them from a MemoryStream. A save serializes into a MemoryStream under
 * the object's CHANGE_SYNC lock and then writes the bytes out.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using GameLib.IO;

namespace talvidor
{
    public class SteamStorageProcessor : GameLib.IO.SavedDataBase.IStorageProcessor
    {
        [DllImport("SteamWrapper")]
        public static extern int steam_getFileSize([MarshalAs(UnmanagedType.LPStr)] String filename);
        [DllImport("SteamWrapper")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool steam_writeFile([MarshalAs(UnmanagedType.LPStr)] String filename, byte[] data, int len);
        [DllImport("SteamWrapper")]
        public static extern int steam_readFile([MarshalAs(UnmanagedType.LPStr)] String filename, byte[] buffer, int len);

        public Stream performDataLoad(GameLib.IO.SavedDataBase data)
        {
            int size = steam_getFileSize(data.Filename);
            // A size of zero or less leaves data.loadData uncalled and returns null, so a missing
            // or empty file loads nothing.
            if (size > 0)
            {
                byte[] bytes = new byte[size];
                steam_readFile(data.Filename, bytes, size);
                MemoryStream ms = new MemoryStream(bytes);
                data.loadData(ms);
                // The returned stream is whatever loadData left after reading, not a fresh stream
                // rewound to the start.
                return ms;
            }
            return null;
        }

        public Stream performDataSave(GameLib.IO.SavedDataBase data)
        {
            MemoryStream ms = new MemoryStream();
            // The lock keeps changes made under the same CHANGE_SYNC object from interleaving with
            // serialization. The slower native write happens after the lock is released.
            lock (data.CHANGE_SYNC)
            {
                data.saveData(ms);
            }
            byte[] bytes = ms.ToArray();
            steam_writeFile(data.Filename, bytes, bytes.Length);
            return ms;
        }
    }
}

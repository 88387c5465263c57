// Stand-in for the game's servers: the update and asset server, HTTP on 127.0.0.1 only.
// What it serves is built at Start from the data folder, and a request is answered by its file name
// (the last part of the path, any case), whatever folders come before it:
//   Data/*                      served as they are (updateinfo.txt, updatetable.xml; Inspection rewrites updateinfo.txt)
//   Data/Lists/NAME.txt         NAME.bytes: a TableFile serialized with BinaryFormatter (the bundle lists);
//                               a BundleInfo with crc 0 gets the CRC-32 of the bundle it names, as served
//   Data/Bundles/NAME/          NAME.unity3d: an asset bundle in the engine stand-in's format (a zip);
//                               each TableFile FILE.txt becomes the entry FILE, each FILE.EXT.txt the binary
//                               entry FILE.EXT written from its values (see WriteValues), other files go in as they are
// Any other .unity3d is a bundle with no entries (no art is made: its assets come back as placeholders); one under
// an animation or dance folder holds its one (encrypted) entry, itself a bundle holding a blank clip (under an acc
// or a background folder: a blank prefab, the accessory's or the profile background's GameObject); one named NAME_icon
// or one under an icon or texture folder (icon, itemicon, texture) holds one blank image.
// Anything else is 404.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;

namespace GameServer
{
    public class AssetServer
    {
        readonly int m_port;
        readonly string m_dataDir;
        readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        HttpListener m_listener;

        public AssetServer(int port, string dataDir)
        {
            m_port = port;
            m_dataDir = dataDir;
        }

        public void Start()
        {
            Build();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + m_port + "/");
            listener.Start();
            m_listener = listener;
            Task.Run(() => Serve(listener));
        }

        public void Stop()
        {
            HttpListener l = m_listener;
            m_listener = null;
            if (l != null) l.Close();
        }

        /// <summary>An operator puts the servers under inspection with this notice (null ends it): updateinfo.txt says so.</summary>
        public void Inspection(string notice)
        {
            string[] lines = File.ReadAllText(Path.Combine(m_dataDir, "updateinfo.txt")).Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("Server_Checkup=")) lines[i] = "Server_Checkup=" + (notice != null ? "true" : "false");
                else if (notice != null && lines[i].StartsWith("Notice=")) lines[i] = "Notice=" + notice;
            }
            m_files["updateinfo.txt"] = System.Text.Encoding.UTF8.GetBytes(string.Join("\r\n", lines));
        }

        /// <summary>
        /// What the served updateinfo.txt says, read as VersionChecker reads it: whether the servers are under
        /// inspection for this device (one listed under Super_Devices_Android up to "=END;" is let in), and the notice.
        /// </summary>
        public bool UnderInspection(string device, out string notice)
        {
            byte[] data;
            string[] lines = m_files.TryGetValue("updateinfo.txt", out data)
                ? System.Text.Encoding.UTF8.GetString(data).Replace("\r\n", "\n").Split('\n') : new string[0];
            bool checkup = false, devices = false;
            List<string> let = new List<string>();
            List<string> text = null;
            foreach (string line in lines)
            {
                if (text != null) { text.Add(line); continue; }
                if (line.StartsWith("Server_Checkup=")) checkup = line.Substring(15).Trim().ToLowerInvariant() == "true";
                else if (line.StartsWith("Super_Devices_Android")) devices = true;
                else if (line.StartsWith("Notice=")) text = new List<string> { line.Substring(7) };
                else if (devices && line == "=END;") devices = false;
                else if (devices) let.Add(line);
            }
            notice = text != null ? string.Join("\r\n", text) : string.Empty;
            return checkup && !let.Contains(device);
        }

        // ---- what is served ----
        void Build()
        {
            m_files.Clear();
            foreach (string f in Directory.GetFiles(m_dataDir))
                m_files[Path.GetFileName(f)] = File.ReadAllBytes(f);
            string bundles = Path.Combine(m_dataDir, "Bundles");
            if (Directory.Exists(bundles))
                foreach (string d in Directory.GetDirectories(bundles))
                    m_files[Path.GetFileName(d) + ".unity3d"] = BuildBundle(d);
            string lists = Path.Combine(m_dataDir, "Lists");
            if (Directory.Exists(lists))
                foreach (string f in Directory.GetFiles(lists, "*.txt"))
                {
                    TableFile t = TableFile.Read(f);
                    foreach (object o in t.Objects) FillCrcs(o);
                    m_files[Path.GetFileNameWithoutExtension(f) + ".bytes"] = t.Serialize();
                }
        }

        static byte[] BuildBundle(string dir)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                zip.Comment = Path.GetFileName(dir);
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    byte[] data;
                    string entry = Path.GetFileName(f);
                    if (Path.GetExtension(f) == ".txt")
                    {
                        entry = Path.GetFileNameWithoutExtension(f);
                        try { data = Path.GetExtension(entry) != "" ? WriteValues(f) : TableFile.Read(f).Serialize(); }
                        catch (Exception e) when (e is TypeLoadException || e is InvalidDataException)
                        {
                            Console.WriteLine("AssetServer: table '" + entry + "' left out: " + e.Message);
                            continue;
                        }
                    }
                    else data = File.ReadAllBytes(f);
                    ZipArchiveEntry ze = zip.CreateEntry(entry, CompressionLevel.Fastest);
                    ze.LastWriteTime = File.GetLastWriteTime(f);     // the same bytes, and CRC, while the data stay the same
                    using (Stream s = ze.Open()) s.Write(data, 0, data.Length);
                }
            }
            return ms.ToArray();
        }

        // A binary file the client reads back with a BinaryReader, kept readable: each line is a type
        // (int, float, bool, string) and the values written in that type; '#' starts a comment.
        static byte[] WriteValues(string path)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                int hash = raw.IndexOf('#');
                string[] parts = (hash >= 0 ? raw.Substring(0, hash) : raw).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 1; i < parts.Length; i++)
                {
                    string v = parts[i];
                    try
                    {
                        switch (parts[0])
                        {
                            case "int": w.Write(int.Parse(v, CultureInfo.InvariantCulture)); break;
                            case "float": w.Write(float.Parse(v, CultureInfo.InvariantCulture)); break;
                            case "bool": w.Write(bool.Parse(v)); break;
                            case "string": w.Write(v); break;
                            default: throw new FormatException("unknown type '" + parts[0] + "'");
                        }
                    }
                    catch (FormatException e) { throw new InvalidDataException(Path.GetFileName(path) + ":" + lineNo + ": " + e.Message); }
                }
            }
            w.Flush();
            return ms.ToArray();
        }

        static byte[] BlankBundle(string name)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true)) zip.Comment = Path.GetFileNameWithoutExtension(name);
            return ms.ToArray();
        }

        // An animation is fetched as a bundle of its own holding one TextAsset named after it: the bundle of the
        // clip in the layout BundleDataManager.DecryptMethod reads (filler bytes, twice as many as the name has
        // letters, then the inner bundle from a point set by its length, then its start). The inner bundle holds
        // the clip NAME.anim, blank (or another blank asset NAME.EXT: an accessory's prefab is NAME.view).
        static byte[] EncryptedClipBundle(string name, string ext = ".anim")
        {
            string asset = Path.GetFileNameWithoutExtension(name);
            var clip = new MemoryStream();
            using (var zip = new ZipArchive(clip, ZipArchiveMode.Create, true))
            {
                zip.Comment = asset;
                zip.CreateEntry(asset + ext, CompressionLevel.Fastest).Open().Dispose();
            }
            byte[] inner = clip.ToArray();
            int n = asset.Length, filler = n * 2;
            int split = n < 2 ? 0 : inner.Length / 10 / (n / 2) * (n * 2 + 1);
            if (split > inner.Length) split = inner.Length;
            byte[] layout = new byte[filler + inner.Length];
            Array.Copy(inner, split, layout, filler, inner.Length - split);
            Array.Copy(inner, 0, layout, filler + inner.Length - split, split);
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                zip.Comment = asset;
                using (Stream s = zip.CreateEntry(asset, CompressionLevel.Fastest).Open()) s.Write(layout, 0, layout.Length);
            }
            return ms.ToArray();
        }

        // An icon is a bundle of its own holding one blank image, named after the bundle without "_icon".
        static byte[] IconBundle(string name)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                zip.Comment = Path.GetFileNameWithoutExtension(name);
                zip.CreateEntry(zip.Comment.Replace("_icon", string.Empty) + ".png", CompressionLevel.Fastest).Open().Dispose();
            }
            return ms.ToArray();
        }

        byte[] Find(string name)
        {
            byte[] data;
            if (m_files.TryGetValue(name, out data)) return data;
            return name.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase) ? BlankBundle(name) : null;
        }

        void FillCrcs(object o)
        {
            var dict = o as IDictionary;
            if (dict == null) return;
            foreach (object v in dict.Values)
            {
                var info = v as BundleInfo;
                if (info == null || info.crc != 0) continue;
                byte[] data = Find(Path.GetFileName(info.path ?? ""));
                if (data != null) info.crc = Crc32(data);
            }
        }

        static uint[] s_crcTable;
        internal static uint Crc32(byte[] data)
        {
            if (s_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        // ---- HTTP ----
        async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Task.Run(() => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            HttpListenerResponse resp = ctx.Response;
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
                string name = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
                byte[] data = ctx.Request.HttpMethod != "GET" && ctx.Request.HttpMethod != "HEAD" ? null
                    : !m_files.ContainsKey(name) && (path.ToLowerInvariant().Contains("/animation/") || path.ToLowerInvariant().Contains("/dance/")) && name.EndsWith(".unity3d") ? EncryptedClipBundle(name)
                    : !m_files.ContainsKey(name) && (path.ToLowerInvariant().Contains("/acc/") || path.ToLowerInvariant().Contains("/parts/") || path.ToLowerInvariant().Contains("/set/") || path.ToLowerInvariant().Contains("/background/")) && name.EndsWith(".unity3d") ? EncryptedClipBundle(name, ".view")
                    : !m_files.ContainsKey(name) && (path.ToLowerInvariant().Contains("/icon/") || path.ToLowerInvariant().Contains("/itemicon/") || path.ToLowerInvariant().Contains("/texture/") || name.EndsWith("_icon.unity3d")) && name.EndsWith(".unity3d") ? IconBundle(name)
                    : Find(name);
                if (data == null)
                {
                    Console.WriteLine("AssetServer: 404 " + ctx.Request.HttpMethod + " " + path);
                    resp.StatusCode = 404;
                    resp.Close();
                    return;
                }
                if (!m_files.ContainsKey(name)) Console.WriteLine("AssetServer: " + name + " is a bundle with no entries");
                resp.StatusCode = 200;
                resp.ContentType = "application/octet-stream";
                resp.ContentLength64 = data.Length;
                if (ctx.Request.HttpMethod == "GET") resp.OutputStream.Write(data, 0, data.Length);
                resp.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("AssetServer: " + e.Message);
                try { resp.Abort(); } catch (Exception) { }
            }
        }
    }
}

// EdmMachine : 放電加工機の代替（スタンドイン）。本物の機械はここでは使えないため、
// stubs/ElraTor64.c の先頭に書いた通信手順で、状態ファイルの値を返し、要求に応じて状態を変える。
//   起動: EdmMachine <ポート> <状態ファイル> <プログラムフォルダ>
// 127.0.0.1 だけで待ち受け（ポート 0 なら空きポート）、複数の接続を同時に受ける。
// 状態ファイルは起動時に読むだけで、変更はメモリ上の写しにだけ行う。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EdmMachine
{
    public class Program
    {
        private static readonly object m_lock = new object();
        // 状態ファイルの項目（名前 → 値）
        private static readonly Dictionary<String, String> m_state = new Dictionary<String, String>();
        // 補正値（"L 補正値ファイル 番号" / "G 番号" → 値）と工具オフセット（工具番号 → 4 つの値）
        private static readonly Dictionary<String, String> m_hosei = new Dictionary<String, String>();
        private static readonly Dictionary<String, String> m_tofs = new Dictionary<String, String>();
        private static String m_root;
        private static String m_selmain = "";

        public static void Main(String[] args)
        {
            foreach (String raw in File.ReadAllLines(args[1]))
            {
                String line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                String[] kv = line.Split(new[] { ' ', '\t' }, 2);
                m_state[kv[0]] = kv.Length > 1 ? kv[1].Trim() : "";
            }
            m_root = Path.GetFullPath(args[2]);
            Directory.CreateDirectory(m_root);

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 1 つの接続の要求に順に応答する
        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (Stream s = new BufferedStream(client.GetStream()))
                {
                    String line;
                    while ((line = ReadLine(s)) != null)
                    {
                        String[] a = line.Split('\t');
                        byte[] data = a[0] == "UPLOAD" ? new byte[int.Parse(a[3])] : null;
                        byte[] body = null;
                        String reply;

                        if (data != null)
                        {
                            s.ReadExactly(data);
                        }
                        lock (m_lock)
                        {
                            try
                            {
                                reply = Handle(a, data, ref body);
                            }
                            catch (IOException)
                            {
                                reply = "-10";
                            }
                        }
                        s.Write(Encoding.UTF8.GetBytes(reply + "\n"));
                        if (body != null)
                        {
                            s.Write(body);
                        }
                        s.Flush();
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 要求 1 つを処理して応答行を返す。body は応答に続けて送るデータ
        private static String Handle(String[] a, byte[] data, ref byte[] body)
        {
            String v;

            switch (a[0])
            {
                case "GET":
                    return m_state.TryGetValue(a[1], out v) ? "0\t" + v : "-3";
                // NC 要求
                case "START":
                    if ((ushort.Parse(m_state["error"]) & 0x1000) != 0)
                    {
                        return "-11";
                    }
                    return Set("status", "1");
                case "HALT":
                    return m_state["status"] == "1" ? Set("status", "2") : "-12";
                case "STOP":
                    return Set("status", "0");
                case "RESET":
                    Set("error", "0");
                    return Set("status", "0");
                // 補正値: ローカル 0～200（補正値ファイルごと）、グローバル 301～400
                case "LSET":
                    return Hosei(a[1], 0, 200, "L " + a[3], a[2]);
                case "LGET":
                    return Hosei(a[1], 0, 200, "L " + a[2], null);
                case "GSET":
                    return Hosei(a[1], 301, 400, "G", a[2]);
                case "GGET":
                    return Hosei(a[1], 301, 400, "G", null);
                // 工具オフセット
                case "TSET":
                    m_tofs[a[1]] = String.Join(" ", a[2].Split(' ').Select(int.Parse));
                    return "0";
                case "TGET":
                    return "0\t" + (m_tofs.TryGetValue(a[1], out v) ? v : "0 0 0 0");
                // 工具交換の制御（1 は開く）
                case "DOOR":
                    return Set("ctrlstate", a[1] == "1" ? "1" : "2");
                case "MAGTURN":
                    Set("magtool", a[1]);
                    return Set("ctrlstate", "3");
                case "SCHUCK":
                    Set("spindlechuck", a[1] == "1" ? "1" : "0");
                    return Set("ctrlstate", a[1] == "1" ? "4" : "5");
                case "WCHUCK":
                    return Set("ctrlstate", a[1] == "1" ? "6" : "7");
                // プログラム
                case "GETMAIN":
                    return "0\t" + m_selmain;
            }

            String p = Local(a[1]);
            String q = a.Length > 2 ? Local(a[2]) : null;
            if (p == null || (a[0] == "COPY" || a[0] == "MOVE") && q == null)
            {
                return "-6";
            }
            switch (a[0])
            {
                case "ADDDIR":
                    if (Exists(p))
                    {
                        return "-7";
                    }
                    Directory.CreateDirectory(p);
                    return "0";
                case "DEL":
                    if (File.Exists(p))
                    {
                        File.Delete(p);
                    }
                    else if (Directory.Exists(p))
                    {
                        Directory.Delete(p, true);
                    }
                    else
                    {
                        return "-8";
                    }
                    return "0";
                case "DELALL":
                    if (!Directory.Exists(p))
                    {
                        return "-8";
                    }
                    foreach (String e in Directory.GetFiles(p))
                    {
                        File.Delete(e);
                    }
                    foreach (String e in Directory.GetDirectories(p))
                    {
                        Directory.Delete(e, true);
                    }
                    return "0";
                case "COPY":
                case "MOVE":
                    if (!Exists(p))
                    {
                        return "-8";
                    }
                    if (Exists(q))
                    {
                        return "-7";
                    }
                    if (a[0] == "COPY")
                    {
                        Copy(p, q);
                    }
                    else if (File.Exists(p))
                    {
                        File.Move(p, q);
                    }
                    else
                    {
                        Directory.Move(p, q);
                    }
                    return "0";
                case "UPLOAD":
                    // 既存のフォルダへは PC 側のファイル名で置く
                    if (Directory.Exists(p))
                    {
                        p = Path.Combine(p, a[2]);
                    }
                    if (!Directory.Exists(Path.GetDirectoryName(p)))
                    {
                        return "-8";
                    }
                    File.WriteAllBytes(p, data);
                    return "0";
                case "DOWNLOAD":
                    if (!File.Exists(p))
                    {
                        return "-8";
                    }
                    body = File.ReadAllBytes(p);
                    return "0\t" + body.Length;
                case "LIST":
                    if (!Directory.Exists(p))
                    {
                        return "-8";
                    }
                    StringBuilder sb = new StringBuilder();
                    foreach (FileSystemInfo e in new DirectoryInfo(p).GetFileSystemInfos().OrderBy(e => e.Name))
                    {
                        DateTime t = e.LastWriteTime;
                        sb.Append(String.Join("\t", e is FileInfo ? 1 : 0, t.Year - 1900, t.Month - 1, t.Day, t.Hour,
                            t.Minute, t.Second, e is FileInfo f ? f.Length : 0, e.Name, a[1].TrimEnd('\\', '/') + "\\" + e.Name));
                        sb.Append('\n');
                    }
                    body = Encoding.UTF8.GetBytes(sb.ToString());
                    return "0\t" + body.Length;
                case "SELMAIN":
                    if (!File.Exists(p))
                    {
                        return "-8";
                    }
                    m_selmain = a[1];
                    return "0";
            }
            return "-3";
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static String Set(String key, String val)
        {
            m_state[key] = val;
            return "0";
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 補正値の設定（val あり）と取得。範囲外の番号は -3、未設定は 0
        private static String Hosei(String no, uint min, uint max, String file, String val)
        {
            uint n = uint.Parse(no);
            String key = file + " " + n;
            if (n < min || n > max)
            {
                return "-3";
            }
            if (val != null)
            {
                m_hosei[key] = int.Parse(val).ToString();
                return "0";
            }
            return "0\t" + (m_hosei.TryGetValue(key, out val) ? val : "0");
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 機械のパス（EDM_HDD に続けて \ か / で区切った名前）をプログラムフォルダ内のパスにする。他は null
        private static String Local(String path)
        {
            String[] parts = path.Split('\\', '/');
            if (parts[0] != "EDM_HDD" || parts.Contains(".."))
            {
                return null;
            }
            return Path.Combine(m_root, Path.Combine(parts.Skip(1).ToArray()));
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        private static bool Exists(String path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // ファイルまたはフォルダを中身ごと複写する
        private static void Copy(String src, String dest)
        {
            if (File.Exists(src))
            {
                File.Copy(src, dest);
                return;
            }
            Directory.CreateDirectory(dest);
            foreach (String e in Directory.GetFileSystemEntries(src))
            {
                Copy(e, Path.Combine(dest, Path.GetFileName(e)));
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // LF までの 1 行を読む。接続が閉じられたら null
        private static String ReadLine(Stream s)
        {
            List<byte> b = new List<byte>();
            int ch;
            while ((ch = s.ReadByte()) != '\n')
            {
                if (ch < 0)
                {
                    return null;
                }
                b.Add((byte)ch);
            }
            return Encoding.UTF8.GetString(b.ToArray());
        }
    }
}

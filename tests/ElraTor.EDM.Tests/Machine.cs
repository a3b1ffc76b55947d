/*
 * Base fixture: its constructor runs for every test, starting the EdmMachine stub with port 0, the
 * stub file and an hdd folder under a new temp directory, reading the chosen port from the stub's
 * first output line and connecting m_client. Dispose disconnects, stops the process and deletes
 * the temp directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using ElraTor.EDM;
using Xunit;

// ライブラリは最後のエラーを持つため、テストは並列に走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElraTor.EDM.Tests
{
    // テストごとに機械の代替（EdmMachine）を空きポートで起動し、CClient で接続する
    public class Machine : IDisposable
    {
        protected readonly Process m_machine;
        protected readonly String m_folder = Directory.CreateTempSubdirectory("edm").FullName;
        protected readonly uint m_port;
        protected readonly CClient m_client = new CClient();

        public Machine()
        {
            ProcessStartInfo si = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            si.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "EdmMachine.dll"));
            // Port 0 lets the stub pick a free port, which it prints on its first output line.
            si.ArgumentList.Add("0");
            si.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "machine.txt"));
            si.ArgumentList.Add(Path.Combine(m_folder, "hdd"));
            m_machine = Process.Start(si);
            // ReadLine blocks until the stub prints; only the digits after the last colon are
            // parsed.
            String line = m_machine.StandardOutput.ReadLine();
            m_port = uint.Parse(line.Substring(line.LastIndexOf(':') + 1));
            Assert.True(m_client.Connect("127.0.0.1", m_port));
        }

        // PC 側の一時ファイルを作り、そのパスを返す
        protected String LocalFile(String name, byte[] data)
        {
            String path = Path.Combine(m_folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        public void Dispose()
        {
            // Disconnect comes before the kill, and the temp folder is deleted only once the
            // process has exited.
            m_client.Disconnect();
            m_machine.Kill();
            m_machine.WaitForExit();
            Directory.Delete(m_folder, true);
        }
    }
}

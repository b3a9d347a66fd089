/*
 * Starts a python3 script with a free loopback port as its argument and waits until that port
 * accepts connections. Dispose kills the process and waits for it to end.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CPaiMing.Tests {
    /// <summary>Runs a python3 stand-in from stubs/ on a free loopback port for one test class.</summary>
    public sealed class Stub : IDisposable {
        public readonly int Port;
        private readonly Process process;

        public Stub(string script) {
            // Port 0 makes the OS pick a free port; the listener is stopped so the script can bind
            // that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stubs", script) + "\" " + Port) { UseShellExecute = false });
            // Tries to connect up to 100 times, 100 ms apart, so it waits about ten seconds before
            // timing out.
            for (int i = 0; i < 100; i++) {
                try {
                    new TcpClient("127.0.0.1", Port).Close();
                    return;
                }
                catch (SocketException) {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException(script + " did not start");
        }

        public void Dispose() {
            process.Kill();
            // Waiting for the exit makes sure the process has ended before Dispose returns.
            process.WaitForExit();
        }
    }
}

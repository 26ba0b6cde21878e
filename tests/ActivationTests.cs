/*
 * Each test gets a fresh temporary directory and a python script serving activation requests on a
 * free loopback port. The constructor waits for the script's "ready" line and points the manager
 * at it; Dispose kills the process and deletes the directory. One test checks that both a refused
 * and an unreachable activation leave no activation behind. The other checks that the dialog keeps
 * its inputs enabled while the product is not activated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using PelnoVex.DORLEVIA.Activation;
using PelnoVex.DORLEVIA.UI;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    // Runs against the refusing stand-in activation server in stubs/.
    public class ActivationTests : IDisposable
    {
        private string mDir = Path.Combine(Path.GetTempPath(), "aktivierung-" + Guid.NewGuid().ToString("N"));
        private Process mServer;
        private CActivationManager mAm = new CActivationManager();

        private static int freePort()
        {
            // Port 0 lets the operating system choose a free port. The probe is stopped at once so
            // the script or a later request can use that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public ActivationTests()
        {
            Directory.CreateDirectory(mDir);
            int port = freePort();
            // The script path is resolved relative to the test binaries, four directory levels up.
            string stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/activation_server.py");
            ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + stub + "\" " + port);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            mServer = Process.Start(psi);
            // Reading the first line blocks until the script listens; any other line fails the
            // setup.
            Assert.Equal("ready", mServer.StandardOutput.ReadLine());
            mAm.PersistencePath = mDir;
            mAm.ServerUrl = "http://127.0.0.1:" + port + "/aktivierung";
        }

        public void Dispose()
        {
            mServer.Kill();
            mServer.WaitForExit();
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void RefusedOrUnreachableActivationKeepsNothing()
        {
            // The server's answer maps to UngueltigerKey, so activate throws that exception's
            // message.
            Exception ex = Assert.Throws<Exception>(() => mAm.activate(7, "ABCD-1234", "Anna Muster", "Muster GmbH", ""));
            Assert.Equal("Der Aktivierungsschlüssel ist ungültig!", ex.Message);
            Assert.False(mAm.isActivated(7));
            // Nothing listens on a newly probed port, so the request fails with a WebException.
            mAm.ServerUrl = "http://127.0.0.1:" + freePort() + "/aktivierung";
            Assert.ThrowsAny<WebException>(() => mAm.activate(7, "ABCD-1234", "Anna Muster", "Muster GmbH", ""));
            Assert.False(mAm.isActivated(7));
            // Neither failure may leave a file in the directory.
            Assert.Empty(Directory.GetFileSystemEntries(mDir));
        }

        [Fact]
        public void DialogOffersActivationWhileNotActivated()
        {
            FrmSoftwareAktivierung dlg = new FrmSoftwareAktivierung();
            dlg.ActivationManager = mAm;
            dlg.ProductID = 7;
            // Controls.Find with true also searches nested controls.
            Assert.StartsWith("Diese Software ist noch nicht aktiviert", dlg.Controls.Find("labInfo", true)[0].Text);
            foreach (string name in new[] { "txtKey", "txtName", "txtFirma", "txtEmail", "cmdOk" })
            {
                Assert.True(dlg.Controls.Find(name, true)[0].Enabled, name);
            }
            dlg.Dispose();
        }
    }
}

/*
 * Help-page window that can tile itself beside its owner form. fensterAnordnen records the owner's
 * window state and bounds, then splits the primary screen's working area between the owner and
 * this window. Closing the window writes the recorded values back to the owner. After each
 * navigation the caption becomes the page title. Errors in these handlers are shown in a message
 * box instead of being thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelnoVex.DORLEVIA.UI
{
    public partial class FrmWebBrowser
    {
        /// <summary>
        /// Owner geometry captured by saveOwnerStatus and written back on close; until it is
        /// captured, these fields hold default values and nothing is written back.
        /// </summary>
        private FormWindowState _OldOwnerWindowState;
        private Point _OldOwnerLocation;
        private int _OldOwnerWidth;
        private int _OldOwnerHeight;

        public FrmWebBrowser()
        {
            InitializeComponent();
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ordnet den Besitzer und dieses Fenster nebeneinander an.
        /// </summary>
        /// <param name="percentOwner">Anteil des Besitzers an der Bildschirmbreite in Prozent</param>
        public void fensterAnordnen(double percentOwner)
        {
            // Without an owner, nothing is saved or moved.
            if (Owner == null)
            {
                return;
            }
            saveOwnerStatus();
            fensterNebeneinander(Owner, this, percentOwner);
        }

        /// <summary>
        /// Gives the owner 60 percent of the screen width.
        /// </summary>
        public void fensterAnordnen()
        {
            fensterAnordnen(60);
        }

        private void saveOwnerStatus()
        {
            if (Owner == null)
            {
                return;
            }
            _OldOwnerWindowState = Owner.WindowState;
            _OldOwnerLocation = Owner.Location;
            _OldOwnerWidth = Owner.Width;
            _OldOwnerHeight = Owner.Height;
        }

        private void restoreOwnerStatus()
        {
            if (Owner == null || _OldOwnerWidth == 0)
            {
                return;
            }
            Owner.WindowState = _OldOwnerWindowState;
            Owner.Location = _OldOwnerLocation;
            Owner.Width = _OldOwnerWidth;
            Owner.Height = _OldOwnerHeight;
        }

        private void fensterNebeneinander(Form f1, Form f2, double percent1)
        {
            if (f1 == null)
            {
                return;
            }
            if (f2 == null)
            {
                return;
            }
            // percent1 is clamped to the range 10 through 90 so neither form collapses.
            if (percent1 < 10)
            {
                percent1 = 10;
            }
            if (percent1 > 90)
            {
                percent1 = 90;
            }
            int breite1;
            Rectangle arbeitsbereich = Screen.PrimaryScreen.WorkingArea;
            // With a working area 1920 wide and 60 percent, breite1 is 1152. The second form then
            // starts 1153 pixels right of the area's left edge and is 767 wide.
            breite1 = Convert.ToInt32(arbeitsbereich.Width * percent1 / 100);
            // Both forms are switched to Normal first so they are not maximized or minimized when
            // positioned.
            f1.WindowState = FormWindowState.Normal;
            f2.WindowState = FormWindowState.Normal;
            f1.Location = new Point(Screen.PrimaryScreen.WorkingArea.X, Screen.PrimaryScreen.WorkingArea.Y);
            f1.Height = Screen.PrimaryScreen.WorkingArea.Height;
            f1.Width = breite1;
            f2.Location = new Point(f1.Location.X + f1.Width + 1, Screen.PrimaryScreen.WorkingArea.Y);
            f2.Height = Screen.PrimaryScreen.WorkingArea.Height;
            f2.Width = Screen.PrimaryScreen.WorkingArea.Width - f1.Width - 1;
        }

        private void FrmWebBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An error while restoring is only shown, so closing goes ahead.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                restoreOwnerStatus();
            }
            catch (Exception ex)
            {
                handleError(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void wb_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Without a document, the caption falls back to the localized Info snippet.
                if (wb.Document != null)
                {
                    this.Text = wb.Document.Title;
                }
                else
                {
                    this.Text = SprachManager.getSnippet("Info");
                }
            }
            catch (Exception ex)
            {
                handleError(ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void handleError(Exception ex)
        {
            // The caption is the localized Fehler snippet from SprachManager, which is created on
            // first use.
            MessageBox.Show(this, ex.Message, SprachManager.getSnippet("Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

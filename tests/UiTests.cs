/*
 * Checks three WinForms UI classes by building them in memory and inspecting what they show: the
 * error dialog's text boxes, the help window's tiling beside its owner, and the icon combo box's
 * item drawing. Text is read from controls found by name. Drawing is checked by rendering one item
 * into a 100x16 bitmap through a subclass that exposes the protected OnDrawItem, then sampling
 * pixel brightness or colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PelnoVex.DORLEVIA.UI;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    public class UiTests
    {
        /// <summary>
        /// Makes the protected OnDrawItem callable, so an item can be drawn without showing the
        /// combo box.
        /// </summary>
        private class CComboBoxIconZeichner : CComboBoxIcon
        {
            public void zeichne(DrawItemEventArgs ea) { OnDrawItem(ea); }
        }

        /// <summary>
        /// Draws item index into a 100x16 rectangle with black foreground, white background and
        /// state None.
        /// </summary>
        private static Bitmap zeichne(CComboBoxIconZeichner combo, int index)
        {
            Bitmap bild = new Bitmap(100, 16);
            using (Graphics g = Graphics.FromImage(bild))
            {
                combo.zeichne(new DrawItemEventArgs(g, combo.Font, new Rectangle(0, 0, 100, 16), index, DrawItemState.None, Color.Black, Color.White));
            }
            return bild;
        }

        /// <summary>
        /// Scans columns von to bis-1 over all 16 rows and returns true at the first pixel darker
        /// than brightness 0.3, such as black text.
        /// </summary>
        private static bool dunkel(Bitmap bild, int von, int bis)
        {
            for (int x = von; x < bis; x++)
                for (int y = 0; y < 16; y++)
                    if (bild.GetPixel(x, y).GetBrightness() < 0.3) return true;
            return false;
        }

        private static string text(Form form, string name)
        {
            // Searches child controls recursively and takes the first match; an unknown name
            // throws on the empty array.
            return form.Controls.Find(name, true)[0].Text;
        }

        [Fact]
        public void ErrorDialogShowsMessageCausesAndStackTrace()
        {
            Exception ex;
            try
            {
                // Throwing and catching gives the exception a stack trace that names this test
                // method, which the third assertion relies on.
                throw new Exception("außen", new Exception("mitte", new Exception("innen")));
            }
            catch (Exception e)
            {
                ex = e;
            }
            FrmErrMsg dlg = new FrmErrMsg();
            dlg.Ex = ex;
            Assert.Equal("außen", text(dlg, "txtMeldung"));
            Assert.Equal("mitte\r\n\r\ninnen", text(dlg, "txtUrsache"));
            Assert.Contains(nameof(ErrorDialogShowsMessageCausesAndStackTrace), text(dlg, "txtStacktrace"));
            dlg.Ex = null;
            // Joining the three texts with "|" checks in one assertion that clearing Ex empties
            // all of them.
            Assert.Equal("||", text(dlg, "txtMeldung") + "|" + text(dlg, "txtUrsache") + "|" + text(dlg, "txtStacktrace"));
            dlg.Dispose();
        }

        [Fact]
        public void HelpWindowTilesBesideItsOwnerAndClosingRestoresTheOwner()
        {
            Form owner = new Form();
            owner.Show();
            Rectangle ownerBounds = new Rectangle(50, 60, 300, 200);
            owner.Bounds = ownerBounds;
            FrmWebBrowser unangeordnet = new FrmWebBrowser();
            unangeordnet.Show(owner);
            // This window is closed without fensterAnordnen, and the owner must keep its bounds.
            unangeordnet.Close();
            Assert.Equal(ownerBounds, owner.Bounds);
            FrmWebBrowser browser = new FrmWebBrowser();
            browser.Show(owner);
            browser.fensterAnordnen(60);
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // With a working area 1000 wide, breite is 600: the owner gets width 600 and the
            // browser starts at x 601 with width 399.
            int breite = Convert.ToInt32(wa.Width * 0.6);
            Assert.Equal(new Rectangle(wa.X, wa.Y, breite, wa.Height), owner.Bounds);
            Assert.Equal(new Rectangle(wa.X + breite + 1, wa.Y, wa.Width - breite - 1, wa.Height), browser.Bounds);
            browser.Close();
            Assert.Equal(ownerBounds, owner.Bounds);
            owner.Dispose();
        }

        [Fact]
        public void IconComboDrawsTheItemsImageBeforeItsText()
        {
            Bitmap rot = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(rot))
            {
                g.Clear(Color.Red);
            }
            CComboBoxIconZeichner combo = new CComboBoxIconZeichner();
            combo.ImageList = new ImageList();
            combo.ImageList.Images.Add(rot);
            combo.Items.Add(new CComboBoxIconItem("WWW", 0));
            combo.Items.Add(new CComboBoxIconItem("WWW"));
            foreach (int index in new[] { 0, 1 })
            {
                Bitmap bild = zeichne(combo, index);
                // Only item 0 has an image, so only its centre pixel is red; red is too bright to
                // count as dark.
                Assert.Equal(index == 0, bild.GetPixel(8, 8).ToArgb() == Color.Red.ToArgb());
                // Without an image, the item's text starts within the first 16 columns.
                Assert.Equal(index == 1, dunkel(bild, 0, 16));
                Assert.True(dunkel(bild, 16, 40));
            }
            // without an image list the item's text is drawn alone
            combo.ImageList = null;
            Assert.True(dunkel(zeichne(combo, 0), 0, 16));
        }
    }
}

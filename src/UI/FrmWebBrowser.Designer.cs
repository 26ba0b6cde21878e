using System;
using PelnoVex.DORLEVIA.Sprachen;

namespace PelnoVex.DORLEVIA.UI
{
    /// <summary>
    /// Fenster zur Anzeige von HTML-Seiten
    /// </summary>
    public partial class FrmWebBrowser : System.Windows.Forms.Form
    {
        private CSprachManager _SprachManager;
        public CSprachManager SprachManager
        {
            get 
            {
                if (_SprachManager == null)
                {
                    _SprachManager = new CSprachManager();
                }
                return _SprachManager; 
            }
            set 
            {
                _SprachManager = value;
                if (_SprachManager != null)
                {
                    _SprachManager.widgetsUebersetzen(this);
                }
            }
        }

        public String Url
        {
            get 
            {
                return wb.Url.ToString();
            }
            set 
            {
                wb.Url = new Uri(value);
            } 
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.WebBrowser wb;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWebBrowser));
            this.wb = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wb
            // 
            this.wb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.wb.Location = new System.Drawing.Point(12, 12);
            this.wb.MinimumSize = new System.Drawing.Size(20, 20);
            this.wb.Name = "wb";
            this.wb.Size = new System.Drawing.Size(681, 565);
            this.wb.TabIndex = 1;
            this.wb.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.wb_Navigated);
            // 
            // FrmWebBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(705, 589);
            this.Controls.Add(this.wb);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmWebBrowser";
            this.Text = "Info";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmWebBrowser_FormClosing);
            this.ResumeLayout(false);
        }
    }
}

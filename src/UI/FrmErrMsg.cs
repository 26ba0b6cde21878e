/*
 * Dialog that shows an exception on three read-only tabs: its message, the messages of its chain
 * of inner exceptions, and its stack trace. Assigning Ex fills the text boxes at once, and the Ok
 * button serves as both accept and cancel button, so Enter and Escape each close the dialog with
 * DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelnoVex.DORLEVIA.UI
{
    /// <summary>
    /// Compact-Framework-kompatibles MessageDisplay
    /// Kann im .NET-Framework durch den Framework-Dialog ersetzt werden.
    /// </summary>
    public class FrmErrMsg: Form
    {
        /// <summary>
        /// Exception being shown; null clears all three text boxes.
        /// </summary>
        Exception mEx = null;

        private IContainer components;
        private Button cmdOk;
        private TabControl tabControl1;
        private TabPage tpMeldung;
        private TabPage tpUrsache;
        private TabPage tpStacktrace;
        private TextBox txtMeldung;
        private TextBox txtUrsache;
        private TextBox txtStacktrace;

        public Exception Ex
        {
            // Each assignment refreshes the text boxes, so one form can show another exception
            // later.
            set { 
                mEx = value; 
                loadWidgets(); }

            get { return mEx; }
        }

        //###############################################
        // Methoden
        //###############################################
        private void loadWidgets()
        {
            if(mEx == null)
            {
                txtMeldung.Text = "";
                txtUrsache.Text = "";
                txtStacktrace.Text = "";
                return;
            }

            txtMeldung.Text = mEx.Message;

            // Walks InnerException to the end, joining messages with a blank line: outer A with
            // inner B and innermost C gives B, blank line, C on the Ursache tab, while A appears
            // only on Meldung.
            Exception exTmp = mEx.InnerException;
            string s = "";
            while( exTmp != null)
            {
                if(s.Length > 0)s = s + "\r\n\r\n";
                s = s + exTmp.Message;

                exTmp = exTmp.InnerException;
            }
            txtUrsache.Text = s;

            // Only the outer exception's stack trace is shown; it is null for an exception that
            // was never thrown.
            txtStacktrace.Text = mEx.StackTrace;
        }

        //###############################################
        // Konstruktor
        //###############################################
        public FrmErrMsg()
        {
            // Creates the text boxes that loadWidgets writes to.
            InitializeComponent();
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Die aktuell verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmdOk = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpMeldung = new System.Windows.Forms.TabPage();
            this.txtMeldung = new System.Windows.Forms.TextBox();
            this.tpUrsache = new System.Windows.Forms.TabPage();
            this.txtUrsache = new System.Windows.Forms.TextBox();
            this.tpStacktrace = new System.Windows.Forms.TabPage();
            this.txtStacktrace = new System.Windows.Forms.TextBox();
            this.tabControl1.SuspendLayout();
            this.tpMeldung.SuspendLayout();
            this.tpUrsache.SuspendLayout();
            this.tpStacktrace.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdOk
            // 
            this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOk.Location = new System.Drawing.Point(248, 168);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(84, 23);
            this.cmdOk.TabIndex = 0;
            this.cmdOk.Text = "&Ok";
            this.cmdOk.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpMeldung);
            this.tabControl1.Controls.Add(this.tpUrsache);
            this.tabControl1.Controls.Add(this.tpStacktrace);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(320, 150);
            this.tabControl1.TabIndex = 1;
            // 
            // tpMeldung
            // 
            this.tpMeldung.Controls.Add(this.txtMeldung);
            this.tpMeldung.Location = new System.Drawing.Point(4, 22);
            this.tpMeldung.Name = "tpMeldung";
            this.tpMeldung.Padding = new System.Windows.Forms.Padding(3);
            this.tpMeldung.Size = new System.Drawing.Size(312, 124);
            this.tpMeldung.TabIndex = 0;
            this.tpMeldung.Text = "Meldung";
            this.tpMeldung.UseVisualStyleBackColor = true;
            // 
            // txtMeldung
            // 
            this.txtMeldung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMeldung.Location = new System.Drawing.Point(3, 3);
            this.txtMeldung.Multiline = true;
            this.txtMeldung.Name = "txtMeldung";
            this.txtMeldung.ReadOnly = true;
            this.txtMeldung.Size = new System.Drawing.Size(306, 118);
            this.txtMeldung.TabIndex = 0;
            // 
            // tpUrsache
            // 
            this.tpUrsache.Controls.Add(this.txtUrsache);
            this.tpUrsache.Location = new System.Drawing.Point(4, 22);
            this.tpUrsache.Name = "tpUrsache";
            this.tpUrsache.Padding = new System.Windows.Forms.Padding(3);
            this.tpUrsache.Size = new System.Drawing.Size(435, 182);
            this.tpUrsache.TabIndex = 1;
            this.tpUrsache.Text = "Ursache";
            this.tpUrsache.UseVisualStyleBackColor = true;
            // 
            // txtUrsache
            // 
            this.txtUrsache.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUrsache.Location = new System.Drawing.Point(3, 3);
            this.txtUrsache.Multiline = true;
            this.txtUrsache.Name = "txtUrsache";
            this.txtUrsache.ReadOnly = true;
            this.txtUrsache.Size = new System.Drawing.Size(429, 176);
            this.txtUrsache.TabIndex = 1;
            // 
            // tpStacktrace
            // 
            this.tpStacktrace.Controls.Add(this.txtStacktrace);
            this.tpStacktrace.Location = new System.Drawing.Point(4, 22);
            this.tpStacktrace.Name = "tpStacktrace";
            this.tpStacktrace.Size = new System.Drawing.Size(435, 182);
            this.tpStacktrace.TabIndex = 2;
            this.tpStacktrace.Text = "Stacktrace";
            this.tpStacktrace.UseVisualStyleBackColor = true;
            // 
            // txtStacktrace
            // 
            this.txtStacktrace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtStacktrace.Location = new System.Drawing.Point(0, 0);
            this.txtStacktrace.Multiline = true;
            this.txtStacktrace.Name = "txtStacktrace";
            this.txtStacktrace.ReadOnly = true;
            this.txtStacktrace.Size = new System.Drawing.Size(435, 182);
            this.txtStacktrace.TabIndex = 1;
            // 
            // CErrMsg
            // 
            this.AcceptButton = this.cmdOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdOk;
            this.ClientSize = new System.Drawing.Size(344, 203);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "CErrMsg";
            this.Text = "Fehler";
            this.tabControl1.ResumeLayout(false);
            this.tpMeldung.ResumeLayout(false);
            this.tpMeldung.PerformLayout();
            this.tpUrsache.ResumeLayout(false);
            this.tpUrsache.PerformLayout();
            this.tpStacktrace.ResumeLayout(false);
            this.tpStacktrace.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

/*
 * Dialog for activating the software for one product through a CActivationManager. When the
 * manager reports the product as activated, the fields are filled from it and locked; otherwise
 * the user enters key, name, company and optionally an e-mail address. The Aktivieren button
 * validates those entries and calls activate, closing with DialogResult.OK on success, while the
 * Demo button closes with Cancel. Setting ProductID or ActivationManager redraws the state, so set
 * them before showing the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelnoVex.DORLEVIA.Activation;

namespace PelnoVex.DORLEVIA.UI {
	public class FrmSoftwareAktivierung : System.Windows.Forms.Form  {

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdAbbrechen;
		private System.Windows.Forms.Label labInfo;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Read directly by loadWidgets, so the dialog shows the not-activated state until the
		/// ActivationManager getter or setter has run.
		/// </summary>
		private CActivationManager mAm = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtFirma;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtEmail;
		private int mIdProduct;
        private bool mIsEmailRequired;
		

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Designer-generated layout; AcceptButton makes Enter trigger activation, and CancelButton
		/// makes Escape act like the Demo button.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSoftwareAktivierung));
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdAbbrechen = new System.Windows.Forms.Button();
			this.labInfo = new System.Windows.Forms.Label();
			this.txtKey = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtFirma = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// cmdOk
			// 
			this.cmdOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdOk.Location = new System.Drawing.Point(160, 216);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(75, 23);
			this.cmdOk.TabIndex = 4;
			this.cmdOk.Text = "&Aktivieren";
			this.cmdOk.UseVisualStyleBackColor = true;
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdAbbrechen
			// 
			this.cmdAbbrechen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cmdAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdAbbrechen.Location = new System.Drawing.Point(241, 216);
			this.cmdAbbrechen.Name = "cmdAbbrechen";
			this.cmdAbbrechen.Size = new System.Drawing.Size(75, 23);
			this.cmdAbbrechen.TabIndex = 5;
			this.cmdAbbrechen.Text = "&Demo";
			this.cmdAbbrechen.UseVisualStyleBackColor = true;
			this.cmdAbbrechen.Click += new System.EventHandler(this.cmdAbbrechen_Click);
			// 
			// labInfo
			// 
			this.labInfo.Location = new System.Drawing.Point(73, 19);
			this.labInfo.Name = "labInfo";
			this.labInfo.Size = new System.Drawing.Size(264, 78);
			this.labInfo.TabIndex = 2;
			// 
			// txtKey
			// 
			this.txtKey.Location = new System.Drawing.Point(134, 100);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new System.Drawing.Size(182, 20);
			this.txtKey.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(73, 103);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(55, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Schlüssel:";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(55, 257);
			this.panel1.TabIndex = 7;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::PelnoVex.DORLEVIA.Properties.Resources.application_certificate;
			this.pictureBox1.Location = new System.Drawing.Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 7;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(73, 129);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 9;
			this.label1.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(134, 126);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(182, 20);
			this.txtName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(73, 155);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(35, 13);
			this.label2.TabIndex = 11;
			this.label2.Text = "Firma:";
			// 
			// txtFirma
			// 
			this.txtFirma.Location = new System.Drawing.Point(134, 152);
			this.txtFirma.Name = "txtFirma";
			this.txtFirma.Size = new System.Drawing.Size(182, 20);
			this.txtFirma.TabIndex = 2;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(73, 181);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(39, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "E-Mail:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(134, 178);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(182, 20);
			this.txtEmail.TabIndex = 3;
			// 
			// FrmSoftwareAktivierung
			// 
			this.AcceptButton = this.cmdOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cmdAbbrechen;
			this.ClientSize = new System.Drawing.Size(340, 256);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtFirma);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtKey);
			this.Controls.Add(this.labInfo);
			this.Controls.Add(this.cmdAbbrechen);
			this.Controls.Add(this.cmdOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSoftwareAktivierung";
			this.Text = "Software Aktivierung";
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion
        /// <summary>
        /// Affects only validation in cmdOk_Click, which then demands an e-mail of at least five
        /// characters.
        /// </summary>
        public bool IsEmailRequired {			
			get {
				return this.mIsEmailRequired;
            }
            set {
				this.mIsEmailRequired = value;
            }
        }

        public int ProductID {			
			get {
				return this.mIdProduct;
			}
			set {
				this.mIdProduct = value;
				this.loadWidgets();
			}
		}

		/// <summary>
		/// Resets the explanatory text and enables the inputs; loadWidgets calls it first and then
		/// locks everything if the product is already activated.
		/// </summary>
		private void clearWidgets() {
			string lvMess = "Diese Software ist noch nicht aktiviert worden. Sie haben deshalb lediglich Zugriff auf die Musterfirma.";
			lvMess += "\r\n\r\nUm die Software zu aktivieren, geben sie bitte den Aktivierungsschlüssel ein:";
			labInfo.Text = lvMess;
			txtKey.Enabled = true;
			txtName.Enabled = true;
			txtFirma.Enabled = true;
			txtEmail.Enabled = true;
		}


		private void loadWidgets() {
			this.clearWidgets();
			if(mAm != null && mAm.isActivated(ProductID)) {
				labInfo.Text = "Diese Software ist bereits aktiviert!";
				txtKey.Enabled = false;
				txtName.Enabled = false;
				txtFirma.Enabled = false;
				txtEmail.Enabled = false;
				// Shows the stored activation data from the manager in the locked fields.
				txtKey.Text = mAm.Key;
				txtName.Text = mAm.Name;
				txtFirma.Text = mAm.Firma;
				txtEmail.Text = mAm.Email;
				cmdOk.Enabled = false;
				cmdAbbrechen.Text = "Abbrechen";
			}
		}

		public CActivationManager ActivationManager {
			get {
				// Created lazily with the application's startup folder as persistence path; unlike
				// the setter, this does not refresh the controls.
				if(mAm == null) {
					mAm = new CActivationManager();
					mAm.PersistencePath = Application.StartupPath;
				}
				return mAm;
			}
			set {
				mAm = value;
				loadWidgets();
			}
								 
		}

		
		public FrmSoftwareAktivierung() {
			InitializeComponent();
			// Must come after InitializeComponent because the setter calls loadWidgets, which
			// writes to the controls.
			ProductID = 0;
			mIsEmailRequired = false;
			loadWidgets();
        }

		private void cmdOk_Click(object sender, System.EventArgs e) {
			try {
				// Goes through the property, so a manager is created here if none was set.
				if(!ActivationManager.isActivated(this.ProductID))
				{
					if(txtKey.Text == null || txtKey.Text.Trim().Length < 1) {
						MessageBox.Show(this, "Geben Sie den Aktivierungsschlüssen an!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
					if(txtName.Text == null || txtName.Text.Trim().Length < 1) {
						MessageBox.Show(this, "Geben Sie Ihren Namen an!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
					if(txtFirma.Text == null || txtFirma.Text.Trim().Length < 1) {
						MessageBox.Show(this, "Geben Sie Ihren Firmennamen an!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
					if(mIsEmailRequired) {
						// A trimmed length under five is rejected, so a three-character entry like
						// a@b fails.
						if(txtEmail.Text == null || txtEmail.Text.Trim().Length < 5) {
							MessageBox.Show(this, "Geben Sie Ihre E-Mail Adresse an!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
							return;
						}
					}
					try {
						this.Cursor = Cursors.WaitCursor;
						// Inputs are passed trimmed; on success the dialog closes with OK, and on
						// an exception the message is shown and the dialog stays open for another
						// try.
						ActivationManager.activate(this.ProductID, txtKey.Text.Trim(), txtName.Text.Trim(), txtFirma.Text.Trim(), txtEmail.Text.Trim());
						this.DialogResult = DialogResult.OK;
						Close();
					} catch(Exception ex) {
						MessageBox.Show(this, ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
					} finally {
						// Restores the cursor whether or not activation threw.
						this.Cursor = Cursors.Default;
					}
				} else {
					this.DialogResult = DialogResult.OK;
					Close();
				}
			} catch(Exception ex) {
				// Catches failures outside the inner try, such as from isActivated, and shows them
				// as errors.
				MessageBox.Show(this, ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} 
		}

		private void cmdAbbrechen_Click(object sender, System.EventArgs e) {
			// The designer already gives this button DialogResult Cancel; setting it here and
			// closing gives the same result from code.
			this.DialogResult = DialogResult.Cancel;
			Close();
		}


	}

}

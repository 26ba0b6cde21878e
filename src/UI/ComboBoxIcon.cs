using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelnoVex.DORLEVIA.UI {

	public class CComboBoxIcon : ComboBox {
		/// <summary>
		/// ImageList
		/// </summary>
		private ImageList imageList;

		/// <summary>
		/// Die Image-Liste setzen/ zurückgeben
		/// </summary>
		public ImageList ImageList {
			get {
				return imageList;
			}
			set {
				this.imageList = value;
			}
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public CComboBoxIcon() : base() {
			this.DrawMode = DrawMode.OwnerDrawFixed;
		}

		/// <summary>
		/// Das Item wird jetzt gerendert
		/// </summary>
		/// <param name="ea">Argumente des "WindowProc"</param>
		protected override void OnDrawItem(DrawItemEventArgs ea) {
			ea.DrawBackground();
			ea.DrawFocusRectangle();

			CComboBoxIconItem item;
			Rectangle r = ea.Bounds;
			SolidBrush brush = new SolidBrush(ea.ForeColor);
			
			try {
				item = (CComboBoxIconItem)this.Items[ea.Index];
				Size s = this.imageList.ImageSize;
				if(item.ImageIndex != -1) {
					this.imageList.Draw(ea.Graphics, r.Left, r.Top, item.ImageIndex);
					ea.Graphics.DrawString(item.Text, ea.Font, brush, r.Left + s.Width, r.Top);
				} else {
					ea.Graphics.DrawString(item.Text, ea.Font, brush, r.Left, r.Top);
				}						

			} catch {

				if (ea.Index != -1) {
					ea.Graphics.DrawString(Items[ea.Index].ToString(), ea.Font, brush, r.Left, r.Top);
				} else {
					ea.Graphics.DrawString(this.Text, ea.Font, brush, r.Left, r.Top);
				}
			}
			brush.Dispose();
			base.OnDrawItem(ea);
		}
	}

	
	/// <summary>
	/// Klasse stellt einen IconCombobox-s Item dar 
	/// </summary>
	public class CComboBoxIconItem {

		private String _text;
		private Int32 _imageIndex;
		

		/// <summary>
		/// Der anzuzeigende Text setzen/ zurückgeben
		/// </summary>
		public String Text {
			get {
				return _text;
			}
			set {
				_text = value;
			}
		}
		/// <summary>
		/// Der ImageIndex zur ImageListe setzen/ zurückgeben
		/// </summary>
		public Int32 ImageIndex {
			get {
				return _imageIndex;
			}
			set {
				_imageIndex = value;
			}
		}
		
		/// <summary>
		/// Konstruktor
		/// </summary>
		public CComboBoxIconItem() : this("") {
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="text">Der anzuzeigende Text</param>
		public CComboBoxIconItem(String text) : this(text, -1){
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="imageIndex">Der ImageIndex zur ImageListe</param>
		public CComboBoxIconItem(String text, Int32 imageIndex) {			
			_text = text;
			_imageIndex = imageIndex;
		}

		/// <summary>
		/// Den zu rendernden Text zurückgeben
		/// </summary>
		/// <returns>Text zur Ausgabe</returns>
		public override string ToString() {
			return _text;
		}

	}

}

/*
 * Holds one message with a type, text, creation time, sender and a free tag object. Either
 * constructor stamps the time from the local clock when it runs.
 */
using System;

namespace PelnoVex.DORLEVIA {

	/// <summary>
	/// Categories a message can carry; Unbestimmt is the default for messages built without a type.
	/// </summary>
	public enum DorleviaMessageType  { Unbestimmt, Fehler, Warnung, Info, Debug, ObjektGespeichert, ObjektGeloescht, ObjektErstellt };

	public class CMessage {

		private DorleviaMessageType mType;
		private string mMsg;
		private DateTime mDateTime;
		private object mSender;
		private object mTag;

		public DorleviaMessageType DorleviaTyp {
			get {
				return this.mType;
			}
			set {
				this.mType = value;
			}
		}

		public string Message {
			get {
				return this.mMsg;
			}
			set {
				this.mMsg = value;
			}
		}

		public DateTime Zeitpunkt {
			get {
				return this.mDateTime;
			}
			set {
				this.mDateTime = value;
			}
		}

		public object Sender {
			get {
				return this.mSender;
			}
			set {
				this.mSender = value;
			}
		}

		public object Tag {
			get {
				return this.mTag;
			}
			set {
				this.mTag = value;
			}
		}

		/// <summary>
		/// Starts as an untyped message with empty text and no sender or tag, so Message is not
		/// null until a caller assigns null.
		/// </summary>
		public CMessage() {
			this.mType = DorleviaMessageType.Unbestimmt;
			this.mMsg = "";
			this.mDateTime = DateTime.Now;
			this.mSender = null;
			this.mTag = null;
		}

		public CMessage(Object sender, DorleviaMessageType msgType, String msg, Object tag) {
			this.mType = msgType;
			this.mMsg = msg;
			this.mDateTime = DateTime.Now;
			this.mSender = sender;
			this.mTag = tag;
		}

	
		/// <summary>
		/// Returns only the text, so list controls and string concatenation show the message
		/// without its type or time.
		/// </summary>
		public override string ToString() {
			return this.mMsg;
		}
	}
}

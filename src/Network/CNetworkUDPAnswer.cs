/*
 * Event arguments for one received UDP datagram: the sender's address and port, both kept as text,
 * and the decoded message. The parameterless constructor starts all three as empty strings.
 */
using System;

namespace PelnoVex.DORLEVIA.Network {
	public class CNetworkUDPAnswer : EventArgs  {
		private string mIP;
		private string mPort;
		private string mMessage;

		public string IP {
			get {
				return this.mIP;
			}
			set {
				this.mIP = value;
			}
		}

		public string Port {
			get {
				return this.mPort;
			}
			set {
				this.mPort = value;
			}
		}

		public string Message {
			get {
				return this.mMessage;
			}
			set {
				this.mMessage = value;
			}
		}

		public CNetworkUDPAnswer() {
			mIP = "";
			mPort = "";
			mMessage = "";
		}

		public CNetworkUDPAnswer(string mIP, string mPort, string mMessage) {
			this.mIP = mIP;
			this.mPort = mPort;
			this.mMessage = mMessage;
		}
	}
}

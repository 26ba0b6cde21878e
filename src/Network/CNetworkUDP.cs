/*
 * Sends and receives short ASCII text messages over IPv4 UDP on one port, either to a single peer
 * or as a broadcast. The constructor chosen fixes the mode: the IP constructor sends to that
 * address, and the port-only one sends to SenderIPAdress, which starts as the limited broadcast
 * address. Start runs a receive loop on a new thread, bound to that same port on all local
 * addresses, and raises NetworkAnswer for each datagram. Dispose closes the receive socket to end
 * that loop. Sending opens and closes a fresh socket per call and does not need Start.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PelnoVex.DORLEVIA.Log;

namespace PelnoVex.DORLEVIA.Network
{
	public class CNetworkUDP 
	{
		private int mPort;
		private string mIP;
		private ENetworkUDPTyp mNetworkUDPTyp;
		/// <summary>
		/// Set by Dispose; the receive loop checks it only between datagrams, so closing the socket
		/// is what unblocks a waiting ReceiveFrom.
		/// </summary>
		private bool mDisposeObject;
		private IPAddress mAnswerIPAdress;
		private IPAddress mSenderIPAdress;

		/// <summary>
		/// Receive socket, created on the worker thread and closed by that thread or by Dispose.
		/// </summary>
		private Socket sock;
		
		/// <summary>
		/// Raised on the receive thread, not the caller's thread, with a CNetworkUDPAnswer as the
		/// event args; handlers that touch UI controls must marshal back themselves.
		/// </summary>
		public event EventHandler NetworkAnswer;

		// Broadcast: Zieladresse, an die SendMessage sendet
		public IPAddress SenderIPAdress {
			get {
				return this.mSenderIPAdress;
			}
			set {
				this.mSenderIPAdress = value;
			}
		}

		private void onNetworkAnswer(CNetworkUDPAnswer mAnswer) {
			if(NetworkAnswer != null) {
				NetworkAnswer(this, mAnswer);
			}
		}

		// P2P
		public CNetworkUDP(string mIP, int mPort) { 
			this.mPort = mPort;
			this.mIP = mIP;
			mNetworkUDPTyp = ENetworkUDPTyp.P2P;
			mDisposeObject = false;
			// Throws FormatException here if mIP is not an IP address literal.
			mAnswerIPAdress = IPAddress.Parse(mIP); 
		}

		// Broadcast
		public CNetworkUDP(int mPort) {
			mIP = "";
			this.mPort = mPort;
			this.mNetworkUDPTyp = ENetworkUDPTyp.BroadCast;
			mAnswerIPAdress =  IPAddress.Any;
			mSenderIPAdress = IPAddress.Broadcast;
		}

		

		private void doNetworkAnswerThread() {
			try {
				sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, mPort);
				
				sock.Bind(localEndPoint);
				EndPoint remoteEndPoint = localEndPoint;
				Console.WriteLine("Ready to receive...");
				while(!mDisposeObject) {
					byte[] receiveBuffer = new byte[1024];
					int bytesReceived = sock.ReceiveFrom(receiveBuffer, ref remoteEndPoint);
					// Decodes only the bytes actually received, not the whole buffer.
					string lvDataAsString = Encoding.ASCII.GetString(receiveBuffer, 0, bytesReceived);
					CNetworkUDPAnswer lvAnswer = new CNetworkUDPAnswer();
					lvAnswer.Message = lvDataAsString;
					// An IPv4 endpoint prints as address:port, so splitting on the colon puts the
					// dotted address in IP and the port number text in Port.
					string[] lvIPSection = remoteEndPoint.ToString().Split(':');
					if(lvIPSection.Length > 0) {
						lvAnswer.IP = lvIPSection[0];
						lvAnswer.Port = lvIPSection[1];
						onNetworkAnswer(lvAnswer);
					}
				}
			} catch(Exception ) {
			} finally {
				// Reached on any exit, including the exception a receive throws when Dispose
				// closes the socket, which the empty catch swallows.
				sock.Close();
			}
		} 

		public void Start() {
			// The thread is a foreground thread, so it keeps the process alive until the loop
			// ends; each call starts another thread, and a second one cannot bind the already used
			// port.
			Thread t = new Thread(new ThreadStart(this.doNetworkAnswerThread));
			t.Start();
		}
		
		public void SendMessage(string mMessage) {
			switch(mNetworkUDPTyp) {
				case ENetworkUDPTyp.BroadCast:
					Socket sockBroadCastSender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					// Broadcast must be enabled on the socket, or SendTo to a broadcast address is
					// refused.
					sockBroadCastSender.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
					IPEndPoint endpointToBroadcastTo = new IPEndPoint(mSenderIPAdress, mPort);
					byte[] sendbuffer = Encoding.ASCII.GetBytes(mMessage);
					sockBroadCastSender.SendTo(sendbuffer, endpointToBroadcastTo);
					sockBroadCastSender.Close();
					break;
				case ENetworkUDPTyp.P2P:
					Socket sockP2PSender = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
					byte[] sendbufferP2P = Encoding.ASCII.GetBytes(mMessage);
					// Sends to the peer at the same port the receive loop listens on, so both
					// sides share one port number.
					sockP2PSender.SendTo(sendbufferP2P, new IPEndPoint(mAnswerIPAdress, mPort));
					sockP2PSender.Close();
					break;
			}
		}

		/// <summary>
		/// Closing the socket makes a pending ReceiveFrom on the worker thread throw, which ends
		/// the loop; before Start, sock is still null and only the flag is set.
		/// </summary>
		public void Dispose() {
			if(sock != null) {
				try {
					sock.Shutdown(SocketShutdown.Both);
				} catch(SocketException) {
					// Shutdown geht nur bei verbundenen Sockets, dieser UDP-Socket ist verbindungslos
				}
				sock.Close();
			}
			mDisposeObject = true;
		}
	}
}

/*
 * Selects whether CNetworkUDP sends to one peer or broadcasts.
 */
namespace PelnoVex.DORLEVIA.Network {
	public enum ENetworkUDPTyp { BroadCast, P2P}
}

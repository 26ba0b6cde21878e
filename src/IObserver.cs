/*
 * Callback contract an observer implements to receive a sender and an event payload.
 */
using System;

namespace PelnoVex.DORLEVIA {
	public interface IObserver {
		void handleEvent(object sender, object obj);
	}
}

/*
 * Handler signature for persistence events carrying CPersObjectEventArgs.
 */
using System;

namespace PelnoVex.DORLEVIA.Persistence {
	public delegate void DPersObjectEvent(Object sender, CPersObjectEventArgs args);
}

/*
 * Callback contract for objects that are handed exceptions to deal with.
 */
using System;

namespace PelnoVex.DORLEVIA {

	public interface IErrorListener {

		void handleError(Exception ex);
	}
}

/*
 * Callback contract for receiving log events one at a time.
 */
namespace PelnoVex.DORLEVIA.Log {
	public interface ILogListener {

		void handleLogEvent(LogEvent le);

	}
}

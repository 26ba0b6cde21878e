/*
 * Contract for objects that let observers register and unregister for notifications.
 */
namespace PelnoVex.DORLEVIA {
	
	public interface IObservable {

		void addObserver(IObserver obs);
		void removeObserver(IObserver obs);

	}
}

/*
 * Kinds of change reported for a persisted object.
 */
namespace PelnoVex.DORLEVIA.Persistence {
	public enum EPersObjectEventType { Created, Saved, Deleted }
}

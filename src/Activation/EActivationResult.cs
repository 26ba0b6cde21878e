/*
 * Lists the possible outcomes of a software activation attempt.
 */
namespace PelnoVex.DORLEVIA.Activation {
	public enum EActivationResult {UngueltigerKey, AktivierungErfolgreich, KeyBereitsAktiviert, Fehler };
}

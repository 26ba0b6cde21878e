/*
 * Severity levels for log entries ordered from Debug to Error, after an undetermined value.
 */
namespace PelnoVex.DORLEVIA.Log
{
	public enum LogTypes {Unbestimmt, Debug, DetailedInfo, Info, Warning, Error};
}

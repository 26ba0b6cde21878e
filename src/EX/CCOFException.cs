/*
 * Base exception of the toolkit; it forwards an optional message and inner exception to Exception.
 */
using System;

namespace PelnoVex.DORLEVIA.EX
{
    public class CCOFException : Exception
    {
        public CCOFException()
            : base()
        {
        }
        public CCOFException(String msg) : base(msg) { }
        public CCOFException(String msg, Exception innerEx) : base(msg, innerEx) { }
	}
}

/*
 * Subtype of CCOFException whose three constructors pass an optional message and inner exception
 * straight to the base.
 */
using System;

namespace PelnoVex.DORLEVIA.EX
{
    public class CCOFValidateException : CCOFException
    {
        public CCOFValidateException()
            : base()
        {
        }
        public CCOFValidateException(String msg)
            : base(msg)
        {
        }
        public CCOFValidateException(String msg, Exception innerEx)
            : base(msg, innerEx)
        {
        }
    }
}

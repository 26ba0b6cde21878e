/*
 * Subtype of CCOFException whose only constructor sets no message.
 */
namespace PelnoVex.DORLEVIA.EX
{
    public class CCOFVersionException : CCOFException
    {
        public CCOFVersionException()
            : base()
        {
        }
    }
}

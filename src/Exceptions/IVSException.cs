/*
 * Exception that carries a string result code alongside its message. Integer codes are stored as
 * their decimal text, and ToString puts the code ahead of the standard exception text.
 */
using System;

namespace JALLATIX.EIVS.CoreService.Exceptions
{
    public class IVSException : Exception
    {
        private string _resultCode;

        public IVSException(string resultCode, string message = "") : base(message)
        {
            this.ResultCode = resultCode;
        }

        /// <summary>
        /// This constructor sets no result code, so ResultCode stays null.
        /// </summary>
        public IVSException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public IVSException(string resultCode, string message, Exception innerException) : base(message, innerException)
        {
            this.ResultCode = resultCode;
        }

        /// <summary>
        /// Delegates to the string constructor, so code 5 is stored as "5".
        /// </summary>
        public IVSException(int resultCode, string message = "") : this(resultCode.ToString(), message)
        {

        }

        public string ResultCode
        {
            get { return _resultCode; }
            private set { _resultCode = value; }
        }

        public override string ToString()
        {
            return string.Format("ResultCode is {0},{1}", ResultCode, base.ToString());
        }
    }
}

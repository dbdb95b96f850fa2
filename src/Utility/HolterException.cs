/*
 * Exception that carries a Code alongside its message so the kind of failure can be tested
 * directly; the message-only constructor sets GenericError.
 */
using System;

namespace LiveCapture.Utility
{
	public class HolterException : Exception
	{
		public enum Code
		{
			GenericError,
			PreviousHolterNotSaved,
			DeviceUnauthorized,
			DeviceNotConnected
		}

		public HolterException.Code ErrorCode { get; private set; }

        public HolterException(string message) : base(message)
		{
			this.ErrorCode = Code.GenericError;
		}


        public HolterException(string message, HolterException.Code errorCode) : base(message)
		{
			this.ErrorCode = errorCode;
		}
	}
}

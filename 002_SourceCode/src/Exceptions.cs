/*
 * Two exception types that carry only a message: one is public and one is kept inside the library.
 */
using System;

namespace Xceed.SmartUI
{
	public class SmartUIException : ApplicationException
	{
		public SmartUIException( string message ) : base( message )
		{
		}
	}

	internal class SmartUIInternalException : ApplicationException
	{
		public SmartUIInternalException( string message ) : base( message )
		{
		}
	}
}

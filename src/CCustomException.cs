using System;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;

namespace custom_exception
{
	public class CCustomException : Exception
	{
		#region PRIVATE MEMBERS

		private string stackTrace;

		#endregion

		#region PUBLIC MEMBERS

		/// <summary>
		/// tags the exception with its error id and module( "2392|Secure" ) and keeps the given stack trace
		/// </summary>
		public CCustomException( uint errorID, 
			string module, 
			string location, 
			string stackTrace ) : base( location )
		{
			Source = errorID + "|" + module;
			this.stackTrace = stackTrace;
		} // CCustomException constructor

		/// <summary>
		/// the stack trace given to the constructor
		/// </summary>
		public override string StackTrace
		{
			get { return stackTrace; }
		}

		/// <summary>
		/// tells whether the source of the exception already begins with an error id and a pipe
		/// </summary>
		public static bool CheckErrorIDExsists( Exception e )
		{
			return ( e.Source != null ) && Regex.IsMatch( e.Source, "^[0-9]+\\|" );
		} // CheckErrorIDExsists

		/// <summary>
		/// throws the exception as it is, keeping its stack trace
		/// </summary>
		public static void Rethrow( Exception e )
		{
			ExceptionDispatchInfo.Throw( e );
		} // Rethrow

		#endregion
	}
}

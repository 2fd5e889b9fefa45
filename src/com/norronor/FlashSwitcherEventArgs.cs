/*
 * Event-argument classes that each carry a payload set in the constructor and exposed read-only.
 * The payloads are a message string, Parameters, a notice ID with its JSON, a requested update
 * pool number, and user details.
 */
using System;

namespace com.norronor
{
	public class MessageEventArgs : EventArgs
	{
		private string _message;
		
		public MessageEventArgs(string message)
		{
			this._message = message;
		}
		
		public string Message
		{
			get { return  _message; }
		}
	}
	
	public class ParametersEventArgs : EventArgs
	{
		private Parameters _parameters;
		
		public ParametersEventArgs(Parameters parameters)
		{
			this._parameters = parameters;
		}
		
		public Parameters Parameters
		{
			get{ return _parameters; }
		}
	}
	
	public class UndefinedEventArgs : EventArgs
	{
		private string _noticeID;
		private string _json; 
		
		public UndefinedEventArgs(string noticeID, string json)
		{
			this._noticeID = noticeID;
			this._json = json;
		}
		
		public string NoticeID
		{
			get{ return _noticeID; }
		}
		
		public string Json
		{
			get{ return _json; }
		}
	}
	
	public class UpdateEventArgs : EventArgs
	{
		private int _requestedUpdatePool;
		
		public UpdateEventArgs(int requestedUpdatePool)
		{
			this._requestedUpdatePool = requestedUpdatePool;
		}
		
		public int RequestedUpdatePool
		{
			get{ return _requestedUpdatePool; }
		}								
	}
	
	public class UserDetailsEventArgs: EventArgs
	{
		private UserDetails _userDetails;
		
		public UserDetailsEventArgs(UserDetails userDetails)
		{
			this._userDetails = userDetails;
		}
		
		public UserDetails UserDetails
		{
			get{ return _userDetails; }
		}
		
		/// <summary>
		/// True whenever details are present, so constructing with null UserDetails means logged
		/// out.
		/// </summary>
		public bool UserLoggedIn
		{
			get{ return !(this._userDetails == null); }
		}
	}
}

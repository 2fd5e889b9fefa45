namespace com.norronor
{
	/// <summary>
	/// The logged-in user's details; UserDetailsEventArgs carries them, null when nobody is logged in.
	/// </summary>
	public class UserDetails
	{
	}
}

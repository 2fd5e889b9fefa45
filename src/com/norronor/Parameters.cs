namespace com.norronor
{
	/// <summary>
	/// Parameters the page hands to the game; ParametersEventArgs carries them.
	/// </summary>
	public class Parameters
	{
	}
}

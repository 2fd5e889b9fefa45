/*
 * Contract for a state with an id and enter, update and exit hooks.
 */
namespace com.norronor
{
	public interface IState
	{
		string Id { get; }
		void Enter();
		void Update();
		void Exit();
    }
}

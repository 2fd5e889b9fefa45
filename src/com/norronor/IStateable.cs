/*
 * Contract for objects that expose a StateMachine through a read-only property.
 */
namespace com.norronor
{
	public interface IStateable
	{ 
		StateMachine StateMachine { get;}
	}
}

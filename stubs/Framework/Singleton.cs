// Stand-in for the racing framework: the base of the one-per-scene managers (SBS.Core).
using UnityEngine;

namespace SBS.Core
{
	// Instance is set in Awake; a destroyed instance compares equal to null like any Unity object.
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		static T instance;

		static Singleton()
		{
			EngineHost.Resetting += delegate { instance = null; };
		}

		public static T Instance
		{
			get { return instance; }
		}

		protected virtual void Awake()
		{
			instance = (T)this;
		}
	}
}

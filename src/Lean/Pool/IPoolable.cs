using UnityEngine;

namespace Lean.Pool
{
	/// <summary>This interface allows you to receive detailed spawn and despawn messages.</summary>
	public interface IPoolable
	{
		/// <summary>This method will be called after this instance has been fetched from the pool.</summary>
		void OnSpawn();

		/// <summary>This method will be called before this instance is placed in the pool.</summary>
		void OnDespawn();
	}
}

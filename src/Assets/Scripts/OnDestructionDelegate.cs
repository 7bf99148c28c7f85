using UnityEngine;

namespace aldetor
{
	/// <summary>Raised with the object that explodes or is destroyed.</summary>
	public delegate void OnDestructionDelegate(GameObject _gameObject);
}

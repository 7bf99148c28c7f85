/*
 * An entry filled from a Material whose shaders can be refreshed later.
 */
using UnityEngine;

namespace aldetor
{
	public interface IMaterialCacheEntry
	{
		void FillFromMaterial(Material _material);
		void RefreshShaders();
	}
}

/*
 * Shows the currently selected player ship in the hangar and cross-fades to a new ship whenever
 * the selection changes. Start registers every sorted ship's menu model with the object pool,
 * shows the current selection and subscribes to SelectedShipChanged; OnDestroy unsubscribes. A
 * change while a ship is shown starts a fade-out. Update drives the alpha easing each frame and,
 * when the fade-out ends, calls setSelectedShip, which returns the old ship to the pool, takes the
 * new one at the same rotation and fades it in. At the end of every fade the material goes back
 * from the fade shader variant (true) to the normal one (false).
 */
using UnityEngine;

namespace aldetor
{
	public class HangarShip: MonoBehaviour 
	{
		public float FadeTime;
		public aldetor.util.SplineEasing Easing;
		private GameObject ship;
		private SelfRotating shipRotator;
		private aldetor.util.ValueEasing fadeEasing;
		/// <summary>
		/// Direction of the running fade; Update reads it to decide whether the end of a fade must
		/// swap in the newly selected ship.
		/// </summary>
		private bool fadeIn;
		/// <summary>
		/// Tracks the last state pushed to the rotator, so StopAutoMove is only written when the
		/// state actually changes.
		/// </summary>
		private bool isRotating = true;
		private Material fadeMaterial;

		// Use this for initialization
		void Start () 
		{
			var sortedShips = PlayerShipManager.Instance.GetSortedShips();
			for(int i = 0;i < sortedShips.Count;++i)
			{
				// Puts each menu ship into the pool up front, so setSelectedShip can later fetch
				// it by its UniqueId.
				PooledObjectManager.PoolObject(sortedShips[i].MenuShip.GetComponent<UniqueId>(),1);
			}

			// ship is still null here, so this goes straight to setSelectedShip without a
			// fade-out.
			onSelectedShipChanged(PlayerShipManager.Instance.SelectedShip);
			PlayerShipManager.Instance.SelectedShipChanged += onSelectedShipChanged;
		}
	
		public void StopRotation()
		{
			if(isRotating && shipRotator)
			{
				shipRotator.StopAutoMove = true;
				isRotating = false;
			}
		}

		public void StartRotation()
		{
			if(isRotating == false && shipRotator)
			{
				shipRotator.StopAutoMove = false;
				isRotating = true;
			}
		}

		public void Rotate(float _val)
		{
			if(shipRotator)
			{
				shipRotator.Rotate(_val);
			}
		}

		void OnDestroy()
		{
			PlayerShipManager.Instance.SelectedShipChanged -= onSelectedShipChanged;
		}

		private void FadeOut()
		{
			var renderer = ship.GetComponentInChildren<MeshRenderer>();
			renderer.material.shader = ShaderManager.Instance.GetHangarPlayerShipShader(true);
			fadeMaterial = renderer.material;
			fadeIn = false;

			// Starts from the current eased alpha so a fade-out that interrupts a fade-in does not
			// jump. For example, at alpha 0.4 it fades 0.4 to 0 over the full FadeTime.
			float value = 1f;
			if(fadeEasing != null)
			{
				value = fadeEasing.Current;
			}

			fadeEasing = new aldetor.util.ValueEasing(value,0f,FadeTime,Easing);
		}

		private void FadeIn()
		{
			var renderer = ship.GetComponentInChildren<MeshRenderer>();
			renderer.material.shader = ShaderManager.Instance.GetHangarPlayerShipShader(true);
			fadeMaterial = renderer.material;
			// Alpha is zeroed at once so the new ship is not drawn opaque for a frame before
			// Update first applies the easing.
			fadeMaterial.SetFloat(ShaderManager.AlphaId,0f);
			fadeIn = true;

			fadeEasing = new aldetor.util.ValueEasing(0f,1f,FadeTime,Easing);
		}

		private void onSelectedShipChanged(ShipConfig _shipConfig)
		{
			if(this.ship != null)
			{
				FadeOut();
			}
			else
			{
				setSelectedShip();
			}
		}

		private void setSelectedShip()
		{
			Quaternion rotation = Quaternion.identity;
			// Keeps the old ship's rotation so the replacement appears at the same orientation; on
			// the first call it is identity.
			if(this.ship != null)
			{
				rotation = this.ship.transform.rotation;
				PooledObjectManager.ReleaseManagedObject(this.ship);
			}

			this.ship = PooledObjectManager.GetManagedObjectById(PlayerShipManager.Instance.SelectedShip.MenuShip.GetComponent<UniqueId>().ID,Vector3.zero,rotation);
			// With worldPositionStays false, the zero spawn position becomes the local origin of
			// this object.
			ship.transform.SetParent(transform,false);
			this.shipRotator = this.ship.GetComponentInChildren<SelfRotating>();
			FadeIn();
		}

		// Update is called once per frame
		void Update () 
		{
			if(fadeEasing != null)
			{
				fadeEasing.Increase(Time.deltaTime);
				fadeMaterial.SetFloat(ShaderManager.AlphaId,fadeEasing.Current);
				if(fadeEasing.EndReached)
				{
					// Cleared before setSelectedShip, because that call starts a new fade-in
					// easing; clearing afterwards would discard the fade-in.
					fadeEasing = null;
					fadeMaterial.shader = ShaderManager.Instance.GetHangarPlayerShipShader(false);

					if(fadeIn == false)
					{
						setSelectedShip();
					}
				}
			}
		}
	}

}

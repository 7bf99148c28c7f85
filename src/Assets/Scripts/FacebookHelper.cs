using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// App analytics hooks (app start/resume, purchases). The Facebook SDK is not part of this build, so the
	/// events are written to the log.
	/// </summary>
	public class FacebookHelper
	{
		private static FacebookHelper instance;
		private bool initialized;

		public static FacebookHelper Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new FacebookHelper();
				}
				return instance;
			}
		}

		private FacebookHelper()
		{
		}

		public void OnAppStart()
		{
			if (!initialized)
			{
				initialized = true;
				Debug.Log("Analytics: initialized");
			}
			activateApp();
		}

		public void OnAppResume()
		{
			activateApp();
		}

		public void trackPurchase(string _currency, float _price, string _productId)
		{
			Debug.Log("Analytics: purchase " + _productId + " " + _price + " " + _currency);
		}

		private void activateApp()
		{
			Debug.Log("Analytics: app activated");
		}
	}
}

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

		public void OnAppStart()
		{
			Debug.Log("Analytics: app started");
		}

		public void OnAppResume()
		{
			Debug.Log("Analytics: app resumed");
		}

		public void trackPurchase(string _currency, float _price, string _productId)
		{
			Debug.Log("Analytics: purchase " + _productId + " " + _price + " " + _currency);
		}
	}
}

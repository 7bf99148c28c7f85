/*
 * Shows a before and an after value with an arrow between them, or a single value once maxed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui.shiplevel
{
	public class ValueCompare : MonoBehaviour
	{
		public Text Before;
		public Text After;
		public Image Arrow;


		public void SetValues(int _before, int _after)
		{
			// Both setters do nothing while the component is inactive or disabled.
			if(isActiveAndEnabled)
			{
				Before.gameObject.SetActive(true);
				After.gameObject.SetActive(true);
				Arrow.gameObject.SetActive(true);

				Before.text = _before.ToString();
				After.text = _after.ToString();
			}
		}

		public void SetMaxed(int _value)
		{
			if(isActiveAndEnabled)
			{
				Before.gameObject.SetActive(false);
				Arrow.gameObject.SetActive(false);

				After.gameObject.SetActive(true);
				After.text = _value.ToString();
			}
		}
	}
}

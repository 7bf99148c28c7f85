/*
 * Shows a wave result text by enabling the UI object and playing the Animation's default clip. The
 * UI is hidden again on the first frame the animation is no longer playing. Show needs Start to
 * have run first, since Start fetches the Animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
	public class EnemyWaveResultController : MonoBehaviour
	{
		public Text CountLabel;
		public GameObject UI;
		
		private Animation animationComp;
		private bool waitForAnimation;
		// Use this for initialization
		void Start()
		{
			animationComp = GetComponent<Animation>();
			UI.SetActive(false);
		}

		public void Show(string _text)
		{
			CountLabel.text = _text;
			UI.SetActive(true);
			animationComp.Play();
			waitForAnimation = true;
		}

		// Update is called once per frame
		void Update()
		{
			if (waitForAnimation && !animationComp.isPlaying)
			{
				waitForAnimation = false;
				UI.SetActive(false);
			}
		}
	}
}

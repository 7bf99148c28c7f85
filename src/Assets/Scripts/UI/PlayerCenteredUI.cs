/*
 * Keeps this UI element on the player's screen position, clamped so the rectangle stays fully
 * inside the screen.
 */
using UnityEngine;

namespace aldetor.ui
{
	public class PlayerCenteredUI : MonoBehaviour
	{

		public RectTransform rectTransfrom;

		private Camera mainCamera;

		void Awake()
		{
			mainCamera = Camera.main;
		}

		void Update()
		{
			// vecA is the world offset from the rect's bottom-left corner to its pivot and vecB
			// from the pivot to its top-right corner; the checks below compare them directly with
			// screen pixels.
			Vector3 vecA = rectTransfrom.TransformPoint(Vector2.zero) - rectTransfrom.TransformPoint(rectTransfrom.rect.min);
			Vector3 vecB = rectTransfrom.TransformPoint(rectTransfrom.rect.max) - rectTransfrom.TransformPoint(Vector2.zero);
			Vector3 pos =  mainCamera.WorldToScreenPoint(LevelManager.Instance.Player.transform.position);

			float posX = pos.x;
			float posY = pos.y;

			//left
			if (posX - vecA.x < 0)
			{
				// Pushes right until the left edge touches 0, e.g. posX 20 and vecA.x 50 move posX
				// to 50.
				posX += -1 * (posX - vecA.x);
			}
			//bottom
			if (posY - vecA.y < 0)
			{
				posY += -1 * (posY - vecA.y);
			}
			//right
			if (posX + vecB.x > Screen.width)
			{
				// Pulls left until the right edge touches the screen edge, e.g. width 1080, posX
				// 1050 and vecB.x 60 move posX to 1020.
				posX -= (posX + vecB.x - Screen.width);
			}
			//top
			if (posY + vecB.y > Screen.height)
			{
				posY -= (posY + vecB.y - Screen.height);
			}

			transform.position = new Vector3(posX, posY, pos.z);
		}
	}

}

/*
 * Scrolls Content horizontally by dragging and ignores vertical motion.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace aldetor {
	public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

		public RectTransform Content;

		private RectTransform rectTransform;

		private void Start() {
			rectTransform = GetComponent<RectTransform>();
		}

		private void Update() {
		}

		#region IBeginDragHandler implementation

		public void OnBeginDrag(PointerEventData eventData) {
		}

		#endregion

		#region IEndDragHandler implementation

		public void OnEndDrag(PointerEventData eventData) {
		}

		#endregion

		#region IDragHandler implementation

		public void OnDrag(PointerEventData eventData) {
			Vector2 pos = Content.anchoredPosition;

			pos += new Vector2(eventData.delta.x,0);
			// Limits x to the range between the width difference and 0. Example: with a view width
			// of 800 and a content width of 2000, x stays between -1200 and 0.
			pos.x = Mathf.Clamp(pos.x, rectTransform.sizeDelta.x - Content.sizeDelta.x , 0);

			Content.anchoredPosition = pos;
		}

		#endregion
	}
}

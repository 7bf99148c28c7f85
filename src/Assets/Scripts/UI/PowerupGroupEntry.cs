/*
 * One powerup slot that displays an image and an amount, forwards clicks to a settable callback,
 * and lets its payload be dragged onto other slots. When a drag starts, it clones the image onto
 * the first Canvas found and gathers every entry with DropAllowed as a target. During the drag, it
 * tracks the nearest target within the clone's width. When the drag ends, it hands the payload to
 * that target, which raises ItemDropped, and destroys the clone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace aldetor
{

    public class PowerupGroupEntry : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Image PowerupImage;
        public Text LevelLabel;
        public Text AmountLabel;
        public bool DropAllowed;
        public bool DragAllowed;


        private bool dragging;
        private Image DragImage;
        private RectTransform overlapedDropArea;
        private List<RectTransform> dropAreas = new List<RectTransform>();


        public event System.Action< PowerupGroupEntry, object > ItemDropped;
        Button button;

        private System.Action clickCallback;
        private System.Action<PowerupGroupEntry> dropCallback;

        private object payload;

        public void SetPayload( object _payload)
        {
            payload = _payload;
        }

        void Awake()
        {
            button = GetComponent<Button>();
        }

        void Start()
        {
            button.onClick.AddListener(onButtonClicked);
        }

        void onButtonClicked()
        {
            if(clickCallback != null)
            {
                clickCallback();
            }
        }

        /// <summary>
        /// Returns the RectTransform's sizeDelta, or zero if none is attached.
        /// </summary>
        public Vector2 Size{ get {

                RectTransform rt = GetComponent<RectTransform>();
                if (rt)
                {
                    return rt.sizeDelta;
                }
                return Vector2.zero;
            } }

        public void Init(AbilityConfig _config ,int _amount)
        {
            PowerupImage.enabled = true;

            // An amount of zero or less shows no count and draws the image at half opacity. Init
            // also clears any earlier click callback, so SetClickCallback must be called after
            // Init.
            if (_amount > 0)
            {
                AmountLabel.text = "x " + _amount;
                PowerupImage.color = new Color(1, 1, 1, 1);
            }
            else
            {
                AmountLabel.text = string.Empty;
                PowerupImage.color = new Color(1, 1, 1, 0.5f);
            }

            clickCallback = null;
        }

        public void SetClickCallback(System.Action _cb)
        {
            clickCallback = _cb;
        }

        public void SetDropCallback(System.Action<PowerupGroupEntry> _cb)
        {
            dropCallback = _cb;
        }

        public void Clear()
        {
            PowerupImage.enabled = false;
            LevelLabel.text = string.Empty;
            AmountLabel.text = string.Empty;

            clickCallback = null;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!DragAllowed)
            {
                return;
            }

            dragging = true;

            if (dragging)
            {

                // The clone starts at the original image's world position and is reparented
                // keeping that position. It is then snapped to its native size and moved to the
                // pointer.
                DragImage = (Image)Instantiate(PowerupImage, PowerupImage.transform.position, PowerupImage.transform.rotation);
                Canvas cv = FindObjectOfType<Canvas>();
                DragImage.transform.SetParent(cv.transform, true);
                DragImage.transform.localScale = Vector3.one;
                DragImage.SetNativeSize();
                DragImage.transform.position = new Vector3(eventData.position.x, eventData.position.y, 0.0f);

                // Drop targets are collected once per drag, and this entry is among them if its
                // own DropAllowed is true.
                PowerupGroupEntry[] entries = FindObjectsOfType<PowerupGroupEntry>();

                dropAreas.Clear();
                for (int i = 0; i < entries.Length; i++)
                {
                    if (entries[i].DropAllowed)
                    {
                        dropAreas.Add(entries[i].GetComponent<RectTransform>());
                    }
                }
            }

        }

        public void OnDropped(object _payload)
        {
            if (ItemDropped != null)
            {
                ItemDropped(this,_payload);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragging)
            {
                // The select == null test lets the first target win regardless of minDist starting
                // at 0; later targets replace it only if they are strictly closer.
                float minDist = 0;
                RectTransform select = null;

                for (int i = 0; i < dropAreas.Count; i++)
                {
                    float mag = (dropAreas[i].position - DragImage.rectTransform.position).magnitude;

                    if (select == null || mag < minDist)
                    {
                        select = dropAreas[i];
                        minDist = mag;
                    }
                }

                // A target counts as hovered only if its centre is closer than the clone's width.
                // For example, with a width of 64, a target 50 away is hovered and one 70 away is
                // not. With no targets, select stays null, so the hover is cleared.
                if (minDist < DragImage.rectTransform.sizeDelta.x )
                {
                    if (overlapedDropArea != select)
                    {
                        overlapedDropArea = select;
                    }
                }else
                {
                    overlapedDropArea = null;
                }

                DragImage.transform.position = new Vector3(eventData.position.x, eventData.position.y, 0.0f);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (DragImage)
            {
                
                if (overlapedDropArea != null)
                {

                    // The target must carry a PowerupGroupEntry. It raises its own ItemDropped,
                    // passing itself and this entry's payload.
                    overlapedDropArea.gameObject.GetComponent<PowerupGroupEntry>().OnDropped(payload);
                }
                overlapedDropArea = null;
                Destroy(DragImage.gameObject);
            }
            // Resets dragging even when DragAllowed was false and no clone was made.
            dragging = false;
        }



    }
}

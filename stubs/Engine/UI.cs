// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Button, Toggle, ToggleGroup, GraphicRaycaster):
// runs in memory, nothing is drawn; clicks arrive through EventSystem.Click.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>The nearest active and enabled Canvas above (or on) this object.</summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c && c.isActiveAndEnabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        /// <summary>Sizes the rect to the sprite's pixels (at the canvas's 100 reference pixels per unit).</summary>
        public void SetNativeSize()
        {
            if (sprite)
            {
                rectTransform.sizeDelta = sprite.rect.size * (100 / sprite.pixelsPerUnit);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>interactable, and no CanvasGroup above turns interaction off.</summary>
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g && !g.interactable)
                {
                    return false;
                }
            }
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool m_isOn;
        ToggleGroup m_group;

        /// <summary>
        /// Setting a new value raises onValueChanged. In an active group that does not allow
        /// switching off, the last toggle on stays on (and still reports true); one turned on turns
        /// the group's others off.
        /// </summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                {
                    return;
                }
                m_isOn = value;
                if (m_group && m_group.isActiveAndEnabled && IsActive() && (m_isOn || !m_group.AnyTogglesOn() && !m_group.allowSwitchOff))
                {
                    m_isOn = true;
                    m_group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_isOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                m_group = value;
                OnEnable();
            }
        }

        // As Unity's: an active toggle that is on turns the others of its group off.
        void OnEnable()
        {
            if (m_group && m_isOn && IsActive())
            {
                m_group.NotifyToggleOn(this);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>Its members are the active, enabled toggles whose group it is (as Unity registers them).</summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        List<Toggle> Toggles
        {
            get { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()).ToList(); }
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles)
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() { return Toggles.Any(t => t.isOn); }
    }
}

// Stand-in for the Unity engine: uGUI components as plain state (no layout or rendering).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        /// <summary>
        /// Unset gives null here; Unity returns the default material.
        /// </summary>
        public Material material { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        private Sprite _overrideSprite;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return _overrideSprite != null ? _overrideSprite : sprite; } set { _overrideSprite = value; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}

// Stand-in for the Unity engine's UI (UnityEngine.UI and UnityEngine.Events): buttons with their
// click event, images, texts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        // As in Unity, a listener whose target is a destroyed object is skipped.
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) if (!(call.Target is Object o) || o != null) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}

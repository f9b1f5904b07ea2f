/*
 * Stand-in for the Unity engine's UI widgets and events (UnityEngine.UI Text, Image, RawImage,
 * Button; UnityEngine.Events UnityEvent, UnityAction): they hold what the scripts set, nothing is drawn.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (var call in m_Listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string m_Text;

        public string text
        {
            get { return m_Text; }
            set
            {
                if (value != m_Text && textChanged != null)
                {
                    textChanged(value);
                }
                m_Text = value;
            }
        }

        public Font font { get; set; }

        // For the host, which has no screen: each change of the text, as it is set.
        public event System.Action<string> textChanged;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount { get; set; }
    }

    public class RawImage : MonoBehaviour
    {
        public Color color { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

// Stand-in for Unity's UI (UnityEngine.UI) and its button events (UnityEngine.Events): the values the
// scripts read and write. Nothing is drawn; the host's `look` prints them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (var call in listeners.ToArray()) call();
		}

		// The copy an instantiated object gets: listeners on copied components call the copies.
		internal UnityEvent Remapped(Dictionary<Object, Object> map)
		{
			var copy = new UnityEvent();
			foreach (var call in listeners)
				copy.AddListener(call.Target is Object o && map.TryGetValue(o, out var m)
					? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), m, call.Method)
					: call);
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public class MaskableGraphic : Behaviour { }

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Slider : Behaviour
	{
		float min, max = 1, current;
		public float minValue { get { return min; } set { min = value; this.value = current; } }
		public float maxValue { get { return max; } set { max = value; this.value = current; } }
		public float value { get { return current; } set { current = value < min ? min : value > max ? max : value; } }
	}
}

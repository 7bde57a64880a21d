// Stand-in for the Unity engine's uGUI components: state only.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		private RectTransform rect;

		public RectTransform rectTransform { get { return rect ?? (rect = new RectTransform()); } }
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;

		/// <summary>
		/// Here height is line count times font size. Unity measures the laid-out text instead.
		/// </summary>
		public float preferredHeight { get { return text.Split('\n').Length * fontSize; } }
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class Scrollbar : MonoBehaviour
	{
		public float value;
	}

	public class Toggle : MonoBehaviour { }
}

// Stand-in for UnityEngine.UI.Slider (Unity UI), not the real thing: keeps its value, held between 0 and maxValue.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float sliderValue;
		float max = 1f;

		public float maxValue
		{
			get { return max; }
			set { max = value; this.value = sliderValue; }
		}

		public virtual float value
		{
			get { return sliderValue; }
			set { sliderValue = Mathf.Clamp(value, 0f, max); }
		}
	}
}

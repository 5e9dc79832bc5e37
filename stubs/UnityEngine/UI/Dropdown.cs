// Stand-in for UnityEngine.UI.Dropdown (Unity UI), not the real thing: keeps its options and the chosen index and shows the chosen option's text on its caption, the first active Text below it; there is no list to open.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData(string text) { this.text = text; }

			public string text { get; set; }
		}

		List<OptionData> optionList = new List<OptionData>();
		int chosen;

		public List<OptionData> options
		{
			get { return optionList; }
			set { optionList = value; RefreshShownValue(); }
		}

		// As in Unity, setting the same index, or any index with no options, changes nothing.
		public int value
		{
			get { return chosen; }
			set
			{
				if (value == chosen || optionList.Count == 0) return;
				chosen = Mathf.Clamp(value, 0, optionList.Count - 1);
				RefreshShownValue();
			}
		}

		void RefreshShownValue()
		{
			Text caption = GetComponentInChildren<Text>();
			if (caption == null) return;
			caption.text = chosen >= 0 && chosen < optionList.Count ? optionList[chosen].text : "";
		}
	}
}

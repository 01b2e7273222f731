using System.Linq;

namespace Evrerel.Interface
{
	/// <summary>
	/// Tabs: the CheckBoxes under it, of which one is on. A click on one selects it and calls
	/// OnElementSelected; SelectElement selects one without the call.
	/// </summary>
	public class TabControl : Control
	{
		public delegate void OnSelectedDelegate(TabControl who, CheckBox sender);

		public OnSelectedDelegate OnElementSelected;

		CheckBox[] elements;

		public override void Awake()
		{
			base.Awake();
			Elements();
		}

		CheckBox[] Elements()
		{
			if (elements == null)
			{
				elements = GetComponentsInChildren<CheckBox>(true);
				foreach (CheckBox element in elements)
					element.OnButtonClick = who =>
					{
						SelectElement(who.name);
						if (OnElementSelected != null)
							OnElementSelected(this, (CheckBox)who);
					};
			}
			return elements;
		}

		public void SelectElement(string name)
		{
			foreach (CheckBox element in Elements())
				element.SetOn(element.name == name);
		}

		public CheckBox GetSelected()
		{
			return Elements().FirstOrDefault(e => e.GetOn());
		}
	}
}

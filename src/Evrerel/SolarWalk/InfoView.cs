using System.Linq;
using Evrerel.Interface;

namespace Evrerel.SolarWalk
{
	/// <summary>
	/// The info screen (children "Title" and "Text"): the title of InfoProvider's object, and the texts that the
	/// "info" table holds for its facts identifiers.
	/// </summary>
	public class InfoView : Panel
	{
		public override void WillOpen()
		{
			IInfoObject info = InfoProvider.Instance.InfoObject;
			GetChild<SpriteText>("Title").Text = info.Title;
			string[] ids = info.GetFactsIdentifiers();
			GetChild<SpriteText>("Text").Text = string.Join("\n", ids.Select(id => Localization.Localize(id, "info")).Except(ids));
			base.WillOpen();
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// Reads the menu from a JSON file in StreamingAssets: {"sections": [{"title", "items": [{"text", "icon",
	/// "button", "action", "argument", "market"}]}]}. The action "open" opens the page named by argument, "market"
	/// the store page at argument. An item that names a market is only in the menu of that market.
	/// </summary>
	public class JsonMenuProvider
	{
		readonly string path;
		readonly string marketName;

		public JsonMenuProvider(string fileName, string marketName)
		{
			path = Path.Combine(Application.streamingAssetsPath, fileName);
			this.marketName = marketName;
		}

		public MenuDefinition GetMenu()
		{
			List<MenuSection> menu = new List<MenuSection>();
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonElement s in document.RootElement.GetProperty("sections").EnumerateArray())
				{
					MenuSection section = new MenuSection { Title = Field(s, "title") };
					foreach (JsonElement i in s.GetProperty("items").EnumerateArray())
					{
						string market = Field(i, "market");
						if (market == null || market == marketName)
							section.Items.Add(new MenuItem { Text = Field(i, "text"), Icon = Field(i, "icon"), Button = Field(i, "button"), Action = Command(Field(i, "action"), Field(i, "argument")) });
					}
					menu.Add(section);
				}
			}
			return new MenuDefinition(menu);
		}

		static string Field(JsonElement element, string name)
		{
			JsonElement value;
			return element.TryGetProperty(name, out value) ? value.GetString() : null;
		}

		static Action<IMenu> Command(string action, string argument)
		{
			switch (action)
			{
				case null:
					return null;
				case "open":
					return menu => menu.OpenItem(argument);
				case "market":
					return menu => menu.OpenMarket(argument);
				default:
					throw new FormatException(string.Format("Unknown menu action '{0}'.", action));
			}
		}
	}
}

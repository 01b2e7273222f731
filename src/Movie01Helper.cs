/*
 * Sets up the subtitles, titles and voice path on the FormMovie that sits on the same GameObject
 * when the scene starts. Subtitles are built in code from localized planet names plus a radius
 * string. Titles come from a named text set. Each of these two steps is skipped when its prefab is
 * not assigned.
 */
using UnityEngine;
using Evrerel.Builders;
using Evrerel.Model.Nodes;

public class Movie01Helper : MonoBehaviour
{
	private FormMovie formMovie;

	private void Start()
	{
		formMovie = GetComponent<FormMovie>();
		if (formMovie.SubtitlePrefab != null) {
			// Localize takes a key and a group, and the radius text is appended after the
			// localized name. The number pairs run end to end (5–11, 11–18, … 77–85) in order of
			// growing radius. The last entry, 88–99, follows a gap after 85.
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Pluto", "name") + " - R 1,161 km", 5, 11);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Moon", "name") + " - R 1,737 km", 11, 18);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Mercury", "name") + " - R 2,439 km", 18, 27);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Mars", "name") + " - R 3,396 km", 27, 36);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Venus", "name") + " - R 6,051 km", 36, 45);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Earth", "name") + " - R 6,371 km", 45, 52);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Neptune", "name") + " - R 24,764 km", 52, 61);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Uranus", "name") + " - R 25,559 km", 61, 69);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Saturn", "name") + " - R 60,268 km", 69, 77);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Jupiter", "name") + " - R 71,492 km", 77, 85);
			formMovie.AddText(formMovie.SubtitlePrefab, Localization.Localize("name_Sun", "name") + " - R 695,500 km", 88, 99);
		}
		if (formMovie.TitlePrefab != null) {
			formMovie.LoadTexts(formMovie.TitlePrefab, "Movie01Titles");
		}
		formMovie.VoicePath = "Voice/audio01";
	}
}

using System;
using UnityEngine;

/// <summary>
/// The fields of a call to the game server, posted as a form.
/// </summary>
public class Request
{
	readonly WWWForm form = new WWWForm();

	public WWWForm Form { get { return form; } }

	public void AddField(string name, string value) { form.AddField(name, value); }
	public void AddField(string name, int value) { form.AddField(name, value); }

	/// <summary>
	/// Adds this install's token (made once and saved) so the server knows the player.
	/// </summary>
	public void UseToken()
	{
		string token = PlayerPrefsExt.GetString("token");
		if (string.IsNullOrEmpty(token))
		{
			token = Guid.NewGuid().ToString("N");
			PlayerPrefsExt.SetString("token", token);
			PlayerPrefsExt.Save();
		}
		AddField("token", token);
	}
}

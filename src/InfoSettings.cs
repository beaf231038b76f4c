/*
 * Holds the credits entries in a lazily created singleton, and each entry passes three strings to
 * DeveloperInfo. The list is a public instance field, so a change made at runtime is seen by every
 * later reader of Instance.
 */
using System.Collections.Generic;

/// <summary>
/// Contents of the credits screen.
/// </summary>
public class InfoSettings
{
	static InfoSettings instance;

	public static InfoSettings Instance
	{
		get
		{
			if (instance == null)
				instance = new InfoSettings();
			return instance;
		}
	}

	// InfoView lists them from the last up.
	public List<DeveloperInfo> developerInfo = new List<DeveloperInfo>
	{
		new DeveloperInfo("Version", string.Empty, "###VERSION###"),
		new DeveloperInfo("Thanks for playing!", string.Empty, string.Empty),
		new DeveloperInfo("Testing", "The", "team"),
		new DeveloperInfo("Music and sound", "The", "team"),
		new DeveloperInfo("Art and animation", "The", "team"),
		new DeveloperInfo("Programming", "The", "team"),
		new DeveloperInfo("Game design", "The", "team"),
		new DeveloperInfo("Producer", "The", "team")
	};
}

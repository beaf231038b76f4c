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
		new DeveloperInfo("Testing", "Trasher", "team"),
		new DeveloperInfo("Music and sound", "Trasher", "team"),
		new DeveloperInfo("Art and animation", "Trasher", "team"),
		new DeveloperInfo("Programming", "Trasher", "team"),
		new DeveloperInfo("Game design", "Trasher", "team"),
		new DeveloperInfo("Producer", "Trasher", "team")
	};
}

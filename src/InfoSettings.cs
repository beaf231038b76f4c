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

	public List<DeveloperInfo> developerInfo = new List<DeveloperInfo>
	{
		new DeveloperInfo("Game design and code", "Trasher", "team"),
		new DeveloperInfo("Art and sound", "Trasher", "team"),
		new DeveloperInfo("Version", string.Empty, "###VERSION###")
	};
}

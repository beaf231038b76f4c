using System;

/// <summary>
/// One credits entry; an empty field hides its label, lastName may carry ###VERSION###.
/// </summary>
[Serializable]
public class DeveloperInfo
{
	public string employment;
	public string name;
	public string lastName;

	public DeveloperInfo(string employment, string name, string lastName)
	{
		this.employment = employment;
		this.name = name;
		this.lastName = lastName;
	}
}

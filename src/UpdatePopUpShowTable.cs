using System;

/// <summary>
/// One step of the available-upgrade popup schedule: the popup shows again after repeat more refreshes.
/// </summary>
[Serializable]
public class UpdatePopUpShowTable
{
	public int repeat;

	public UpdatePopUpShowTable(int repeat)
	{
		this.repeat = repeat;
	}
}

using System;

/// <summary>
/// One level of a round: speed is the column's travel time in seconds (lower is faster), quantity the
/// column's random range (a slot fills with chance 1/(quantity-1)), catchCount the catches that start
/// it.
/// </summary>
[Serializable]
public class LevelConfig
{
	public float speed;
	public int quantity;
	public int catchCount;

	public LevelConfig(float speed, int quantity, int catchCount)
	{
		this.speed = speed;
		this.quantity = quantity;
		this.catchCount = catchCount;
	}
}

namespace GameMarketing
{
	/// <summary>
	/// An achievement of the sign-in service: reached when its counter gets to goal.
	/// </summary>
	public class Achievement
	{
		public readonly string id;
		public readonly AchievementParameters parameter;
		public readonly int goal;

		public Achievement(string id, AchievementParameters parameter, int goal)
		{
			this.id = id;
			this.parameter = parameter;
			this.goal = goal;
		}
	}
}

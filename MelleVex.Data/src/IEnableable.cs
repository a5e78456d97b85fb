namespace MelleVex.Data
{
	/// <summary>
	/// Same Enabled shape as IUpdatable, so one property satisfies both on a class that implements
	/// each.
	/// </summary>
	public interface IEnableable
	{
		/// <summary>
		/// Gets or sets whether the item is enabled.
		/// </summary>
		bool Enabled { get; set; }
	}
}

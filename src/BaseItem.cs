using UnityEngine;

/// <summary>
/// Base of what the player moves on the board: trash items and bins.
/// </summary>
public class BaseItem : MonoBehaviour
{
	public TrashType typeOfTrash;

	public ItemState CurrentState { get; set; }

	public TrashType TypeOfTrash
	{
		get { return typeOfTrash; }
	}
}

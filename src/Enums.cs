using UnityEngine;

/// <summary>
/// Trash type.
/// </summary>
public enum TrashType
{
	/// <summary>
	/// Values are numbered in order from zero; inserting or reordering shifts every later value.
	/// </summary>
	Food,
	Glass,
	Paper,
	Plastic,
	Metal,
	Heap,
	Toxic
}

/// <summary>
/// State of items.
/// </summary>
public enum ItemState
{
	Idle,
	Drag,
	DragHeap,
	Slide,
	Parking,
	InCache,
	InHeap,
	SlideHeap,
	LearPlayTutorial,
	Cleaning,
	CleanerEffect
}

/// <summary>
/// State of game.
/// </summary>
public enum GameState
{
	Play,
	Pause,
	GameOver
}

/// <summary>
/// Combo type.
/// </summary>
public enum ComboType
{
	/// <summary>
	/// Ordered from lowest to highest combo.
	/// </summary>
	GOOD,
	NICE,
	GREAT,
	AWESOME,
	SUPER,
	MEGA
}

/// <summary>
/// Timer type.
/// </summary>
public enum TimerType
{
	Analog,
	AnalogShort,
	Digital
}

/// <summary>
/// Popup with tutoriale type.
/// </summary>
public enum TutorialPopups
{
	LearnToPlay,
	ToxicItem,
	HeapItem,
	BinFull,
	SlideGrab
}

/// <summary>
/// A b c d struct.
/// </summary>
internal struct ABCDStruct
{
	/// <summary>
	/// Four unsigned 32-bit words held together as one value.
	/// </summary>
	public uint A, B, C, D;
}

using UnityEngine;

/// <summary>
/// Class for pack integer values.
/// </summary>
public static class Utils
{
    private static int _RandomCachedVal = 0;
    
    /// <summary>
    /// Gets the random cached value.
    /// </summary>
    private static int RandomCachedVal
    {
        get
        {
            // Zero means not chosen yet; the key is drawn once per run and is never zero, so
            // packing always changes the value.
            if (_RandomCachedVal == 0)
            {
                _RandomCachedVal = UnityEngine.Random.Range(1, int.MaxValue);
            }
            
            return _RandomCachedVal;
        }
    }
    
    /// <summary>
    /// Pack the specified val.
    /// </summary>
    /// <param name="val">Value.</param>
    public static int Pack (this int val)
    {
        // XOR with the same key twice restores the value, so Unpack(Pack(x)) == x; packed values
        // only make sense within the run that made them.
        return val ^ RandomCachedVal;
    }
    
    /// <summary>
    /// Unpack the specified val.
    /// </summary>
    /// <param name="val">Value.</param>
    public static int Unpack (this int val)
    {
        return val ^ RandomCachedVal;
    }
}

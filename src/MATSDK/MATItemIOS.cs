/*
 * Holds one item's name, unit price, quantity, revenue and five free attributes, laid out
 * sequentially in declared order for native interop.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using MATSDK;

namespace MATSDK
{
  [ StructLayout(LayoutKind.Sequential) ]
  internal struct MATItemIOS
  {
    public string name;
    public double unitPrice;
    public int quantity;
    public double revenue;
    public string attribute1;
    public string attribute2; 
    public string attribute3;
    public string attribute4;
    public string attribute5;
  }
}

/*
 * Exposes fixed version strings and a build number parsed from a literal, which falls back to
 * int.MaxValue if parsing fails.
 */
using System;

public static class Version 
{
    public static readonly string BundleVersion = "1.0.5";
    public static readonly string ShortBundleVersion = "1.0";
    public static readonly string PlatformVersion = "4.6";
    public static int BuildNumber { get { int result; bool success = int.TryParse ("663", out result); if (!success) result = int.MaxValue; return result; } }
}

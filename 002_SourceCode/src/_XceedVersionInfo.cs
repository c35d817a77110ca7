/// <summary>
/// Compile-time constants for the base version, full version, strong-name identity and design
/// assembly name, plus a resource file revision number.
/// </summary>
internal class _XceedVersionInfo
{
	public const string BaseVersion = "3.3";
	public const string Version = "3.3.5471.0";
    public const string FullVersion = "3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6";
    public const string DesignFullName = "Xceed.SmartUI.Design, Version=3.3.5471.0, Culture=neutral, PublicKeyToken=ba83ff368b7563c6";
	public const int ResourceFileRevisionNumber = 0;
}


/// <summary>
/// Holds shared constants, here the three character attack types.
/// </summary>
public static class Constants
{
	public enum PresetCharacterType { Melee, Range, Magic }
}

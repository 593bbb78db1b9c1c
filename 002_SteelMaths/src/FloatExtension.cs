/*
 * Extension methods scale a float against a reference value, as a percentage or as a fraction.
 */
namespace SteelMaths
{
	public static class FloatExtension
	{
		public static float ToPercent (this float f, float referential)
		{
			return f * 100f / referential;
		}
		
		public static float ToHomogene (this float f, float referential)
		{
			return f / referential;
		}
	}
}

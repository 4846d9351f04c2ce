using System.Text;

namespace SolvoTix
{
	public static class CStringBuilder
	{
		// Shared buffer: callers are on the main thread only.
		private static readonly StringBuilder builder = new StringBuilder(128);

		public static string ToString(object[] pParts)
		{
			builder.Length = 0;
			foreach (object part in pParts)
			{
				builder.Append(part);
			}
			return builder.ToString();
		}
	}
}

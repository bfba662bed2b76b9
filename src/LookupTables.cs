using System.Collections.Generic;

/// <summary>
/// Tables built once on first use and shared by every wizard.
/// </summary>
static class LookupTables
{
	internal static Dictionary<string, int> CommandCodeMap;
}

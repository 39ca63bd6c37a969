/*
 * Checks that running "show" lists Nuovo, the second condominio created, as item 1, above Vecchio.
 */
using Xunit;

namespace Radiatori.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsTheSavedCondominiMostRecentlySyncedFirst()
		{
			Phone.Reset();
			new Condominio("Vecchio", true);
			new Condominio("Nuovo", true);
			string screen = Phone.Run("show");
			Assert.Contains("=== Condomini ===", screen);
			// The pattern requires Vecchio as item 2 on the line right after Nuovo's.
			Assert.Matches(@"1\. Nuovo[^\n]*\n2\. Vecchio", Phone.Last(screen));
		}
	}
}

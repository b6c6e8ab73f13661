/*
 * Checks that AES.Encode and AES.Decode with the shipped key and IV turn a JSON text into a
 * different text and back into the same text.
 */
using Xunit;

namespace Game.Tests {
	public class SettingsTests {
		[Fact]
		public void TheGamesAesRoundTripsATextWithTheShippedKeyAndIv() {
			var settings = AppSettings.Instance;
			var text = "{\"uidx\":7,\"admit_code\":\"abc\",\"lang\":\"en\"}";

			var sealedText = AES.Encode(text, settings.CryptoIV, settings.CryptoKey);

			Assert.NotEqual(text, sealedText);
			Assert.Equal(text, AES.Decode(sealedText, settings.CryptoIV, settings.CryptoKey));
		}
	}
}

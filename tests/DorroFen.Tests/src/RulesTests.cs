/*
 * Runs EmailValidator.ValidateEmail over sample addresses and checks both parts of its result
 * against the expected verdict.
 */
using DorroFen.Helpers;
using Xunit;

namespace DorroFen.Tests
{
    /// <summary>E-mail addresses as User's and the configurator's validators check them.</summary>
    public class RulesTests
    {
        [Theory]
        [InlineData("ada@example.com", true)]
        [InlineData("ada.lovelace+bos@mail.example.co.uk", true)]
        [InlineData("", false)]
        [InlineData("ada", false)]
        [InlineData("ada@example", false)]
        [InlineData("ada@example.c", false)]
        [InlineData("ada@example..com", false)]
        [InlineData("ada@example.com.", false)]
        [InlineData("ada..l@example.com", false)]
        [InlineData(".ada@example.com", false)]
        public void EmailValidation(string address, bool valid)
        {
            (bool isValid, string message) = EmailValidator.ValidateEmail(address);

            Assert.Equal(valid, isValid);
            // The message must be empty exactly when the address is valid, so every refusal has to
            // carry some text.
            Assert.Equal(valid, message.Length == 0);
        }
    }
}

using System.Globalization;
using System.Threading;
using Newtonsoft.Json.Linq;
using RenriLia.SMA;
using RenriLia.SMA.Common;
using RenriLia.SMA.Driver;
using Xunit;

namespace Devices.Tests
{
    /// <summary>The rules of the WebBox's RPC that the SMA driver rests on.</summary>
    public class SMAProtocolTests
    {
        [Fact]
        public void Password_is_sent_as_the_lowercase_hex_MD5_of_its_UTF8_bytes()
        {
            // RFC 1321's test suite.
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Helpers.GetMD5Hash(""));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Helpers.GetMD5Hash("abc"));
            Assert.Equal("f96b697d7cb7938d525a2f31aaf161d0", Helpers.GetMD5Hash("message digest"));
        }

        [Fact]
        public void Reply_gives_its_result_an_error_reply_gives_nothing_and_channel_texts_read_with_a_dot()
        {
            var driver = new SMAWebBoxDriver(new SMAWebBox(), "127.0.0.1");
            Assert.IsType<JObject>(driver.ParseResponse("{\"version\":\"1.0\",\"proc\":\"GetDevices\",\"id\":\"1\",\"result\":{\"devices\":[]}}"));
            Assert.Equal("ok", driver.ParseResponse("{\"version\":\"1.0\",\"id\":\"1\",\"result\":\"ok\"}"));
            Assert.Null(driver.ParseResponse("{\"version\":\"1.0\",\"proc\":\"GetParameter\",\"id\":\"1\",\"error\":\"wrong password\"}"));
            Assert.Null(driver.ParseResponse("not json"));

            // The box sends values as text with a decimal point, whatever the server's culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var reply = driver.ParseResponse("{\"result\":{\"devices\":[{\"key\":\"WR21TL06:2000101000\",\"channels\":[" +
                    "{\"meta\":\"Pac\",\"value\":\"1234.5\"},{\"meta\":\"E-Total\",\"value\":\"5678.9\"},{\"meta\":\"Status\",\"value\":\"Mpp\"}]}]}}");
                SMASunnyBoyProperties sunnyBoy = driver.JsonRpc.ParseSunnyBoyOverview(reply);
                Assert.Equal(1234.5, sunnyBoy.Power);
                Assert.Equal(5678.9, sunnyBoy.EnergyTotal);
                Assert.Equal("Mpp", sunnyBoy.Status);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

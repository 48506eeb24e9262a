/*
 * Checks how the cookie lookup reacts to what the cookie dictionary holds and to what
 * onGetLoginCookieDic answers. A present YCSBSSIONID becomes a "name=value" header. An answer
 * under false supplies the cookies. An answer under true ends a call with 700 and 跳过登录. A missing
 * key gives an empty header, and a request then answers 600.
 */
using System.Collections.Generic;
using TALVILIO.OnlineDeclare.Entities.ETAX;
using Xunit;

namespace TALVILIO.OnlineDeclare.Tests
{
    /// <summary>
    /// 认证Cookie：这些调用在发出请求之前就有结果，不需要门户
    /// </summary>
    public class CookieTests
    {
        private const string Host = "http://127.0.0.1:1/";

        /// <summary>
        /// The single bool key of this dictionary is what the tests vary: false hands cookieDic
        /// over as login cookies, and true asks to skip login.
        /// </summary>
        private static Dictionary<bool, Dictionary<string, string>> Answer(bool key, Dictionary<string, string> cookieDic)
        {
            return new Dictionary<bool, Dictionary<string, string>> { { key, cookieDic } };
        }

        [Fact]
        public void J1_GetCookieHeader_uses_the_key_refreshes_under_false_and_skips_login_under_true()
        {
            ETaxYcInterface eTax = new ETaxYcInterface(Host, new Dictionary<string, string> { { "YCSBSSIONID", "abc" } });
            List<string> keys = eTax.GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
            // With the key present, the header is "name=value", here "YCSBSSIONID=abc", and the
            // handler is not needed.
            Assert.Equal(new object[] { "YCSBSSIONID=abc", false }, eTax.GetCookieHeader(keys));

            eTax = new ETaxYcInterface(Host, new Dictionary<string, string>());
            eTax.onGetLoginCookieDic += () => Answer(false, new Dictionary<string, string> { { "YCSBSSIONID", "fresh" } });
            Assert.Equal(new object[] { "YCSBSSIONID=fresh", false }, eTax.GetCookieHeader(keys));

            eTax = new ETaxYcInterface(Host, new Dictionary<string, string>());
            eTax.onGetLoginCookieDic += () => Answer(true, new Dictionary<string, string>());
            ETaxResultEntity result = eTax.TSFK_UP("202612");
            Assert.Equal("700", result.CODE);
            Assert.Equal("跳过登录", result.MSG);
        }

        [Fact]
        public void GetCookieHeader_without_the_key_stops_with_an_empty_header()
        {
            ETaxYcInterface eTax = new ETaxYcInterface(Host, new Dictionary<string, string>());
            List<string> keys = eTax.GetCookieKeys(ETaxCookieTypeEnum.YSB_LIST);
            Assert.Equal(new object[] { "", false }, eTax.GetCookieHeader(keys));
            // The empty header makes the request answer 600, the code for a failed login.
            Assert.Equal("600", eTax.YSB_LIST("202612", ETaxYwlx.TSYSB).CODE);

            int calls = 0;
            eTax.onGetLoginCookieDic += () => { calls++; return new Dictionary<bool, Dictionary<string, string>>(); };
            Assert.Equal(new object[] { "", false }, eTax.GetCookieHeader(keys));
            // An answer that holds neither a true nor a false entry is asked for exactly once.
            Assert.Equal(1, calls);

            eTax = new ETaxYcInterface(Host, new Dictionary<string, string>());
            calls = 0;
            eTax.onGetLoginCookieDic += () => { calls++; return Answer(false, new Dictionary<string, string>()); };
            Assert.Equal(new object[] { "", false }, eTax.GetCookieHeader(keys));
            // An answer under false that never supplies the key is asked for four times before the
            // header stays empty.
            Assert.Equal(4, calls);
        }
    }
}

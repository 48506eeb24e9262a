using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace TALVILIO.OnlineDeclare.Tests
{
    /// <summary>
    /// 门户替身，在回环地址的空闲端口启动一次，数据文件由测试自己生成：25张发票（10至12月轮换）和3张报关单
    /// </summary>
    public class PortalFixture : IDisposable
    {
        public const string Session = "TEST-SESSION";
        public readonly string Dir = Directory.CreateTempSubdirectory("etax").FullName;
        public readonly string Host;
        private readonly WebApplication app;

        public PortalFixture()
        {
            string dataFile = Path.Combine(Dir, "data.json");
            // Invoice dates cycle through months 10–12 via i % 3; for example, i=1 gives
            // "2026-11-02" and i=3 gives "2026-10-04".
            File.WriteAllText(dataFile, JsonSerializer.Serialize(new
            {
                fpList = Enumerable.Range(1, 25).Select(i => new { fpno = "F" + i.ToString("000"), kprq = "2026-" + (10 + i % 3) + "-" + (i % 28 + 1).ToString("00") }),
                bgdList = new[]
                {
                    new { bgdNo = "B1", ljrq = "2026-10-20", sbzt = "未申报" },
                    new { bgdNo = "B2", ljrq = "2026-11-18", sbzt = "未申报" },
                    new { bgdNo = "B3", ljrq = "2026-12-05", sbzt = "已申报" }
                }
            }));
            // Port 0 lets the operating system pick a free port.
            app = EtaxPortal.Portal.Build("http://127.0.0.1:0", Session, dataFile);
            app.Start();
            // Host is read after Start so it holds the address actually bound, with a trailing
            // slash added.
            Host = app.Urls.First() + "/";
        }

        public void Dispose()
        {
            // The server is stopped before the directory holding its data file is removed.
            app.StopAsync().Wait();
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// xUnit creates one PortalFixture for all test classes in this collection and disposes it
    /// afterwards.
    /// </summary>
    [CollectionDefinition("portal")]
    public class PortalCollection : ICollectionFixture<PortalFixture>
    {
    }
}

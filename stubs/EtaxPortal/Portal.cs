// Stand-in for the export tax refund portal (not the portal itself): it serves the URLs that
// src/ETaxYcInterface.cs builds, computes every answer from what it was sent and keeps its state in memory.
using System.Text;
using System.Text.Json.Nodes;

namespace EtaxPortal
{
    /// <summary>
    /// 申报记录
    /// </summary>
    public class Record
    {
        public string sbId { get; set; }
        public string fkId { get; set; }
        public string fileName { get; set; }
        public string sbrq { get; set; }
        public string sbzt { get; set; }
    }

    /// <summary>
    /// 反馈申请：状态和生成的反馈文件
    /// </summary>
    public class Feedback
    {
        public string flag { get; set; }
        public string msg { get; set; }
        public string filename { get; set; }

        /// <summary>
        /// 反馈文件内容：字段不随状态序列化，只供下载
        /// </summary>
        public byte[] content;
    }

    /// <summary>
    /// 门户替身
    /// </summary>
    public class Portal
    {
        private const string LoginPage = "<!DOCTYPE html><html><head><title>登录</title></head><body>请先登录</body></html>";
        private const string ErrorPage = "<!DOCTYPE html><html><head><title>错误</title></head><body>文件不存在</body></html>";

        private readonly object gate = new object();
        private readonly JsonNode data;
        private readonly Dictionary<string, List<Record>> lists = new Dictionary<string, List<Record>>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Feedback> feedbacks = new Dictionary<string, Feedback>();
        private int lastId;

        private Portal(JsonNode data)
        {
            this.data = data;
        }

        /// <summary>
        /// 创建替身：address为监听地址（端口0时自动分配），sessionId为有效的YCSBSSIONID，dataFile为发票和报关单数据
        /// </summary>
        public static WebApplication Build(string address, string sessionId, string dataFile)
        {
            Portal portal = new Portal(JsonNode.Parse(File.ReadAllText(dataFile)));
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(address);
            WebApplication app = builder.Build();
            app.Use(async (context, next) =>
            {
                if (context.Request.Cookies["YCSBSSIONID"] != sessionId)
                {
                    context.Response.ContentType = "text/html; charset=utf-8";
                    await context.Response.WriteAsync(LoginPage);
                    return;
                }
                await next();
            });

            foreach ((string path, string list) in new[] { ("tsysb/queryTsYsbList.do", "tsysb"), ("dbtsysb/queryDbTsYsbList.do", "dbtsysb"), ("dzysb/queryDzYsbList.do", "dzysb"), ("tszssb/queryTszssbList.do", "tszssb"), ("dzzssb/queryDzzssbList.do", "dzzssb"), ("dbtszssb/queryDbTszssbList.do", "dbtszssb") })
            {
                app.MapGet("/" + path, (HttpRequest r) => portal.RecordPage(list, r));
            }
            app.MapGet("/zssb/queryZssbList.do", (HttpRequest r) => portal.RecordPage(ListName(Q(r, "lcId")), r));
            app.MapGet("/wdzxxZssb/queryWdzxxbaZssbList.do", (HttpRequest r) => portal.RecordPage(ListName(Q(r, "lcId")), r));

            foreach ((string path, string list) in new[] { ("tsysb/queryTsYsbInfo.do", "tsysb"), ("dzysb/queryDzYsbItem.do", "dzysb"), ("dbtsysb/queryDbTsYsbInfo.do", "dbtsysb") })
            {
                app.MapGet("/" + path, (HttpRequest r) => portal.Info(list, Q(r, "sbId")));
            }
            foreach ((string path, string from, string to) in new[] { ("tsysb/ysbTozssb.do", "tsysb", "tszssb"), ("dzysb/dzYsbToZssb.do", "dzysb", "dzzssb"), ("dbtsysb/dbYsbTozssb.do", "dbtsysb", "dbtszssb") })
            {
                app.MapGet("/" + path, (HttpRequest r) => portal.ToZssb(from, to, Q(r, "fkId"), Q(r, "sbId")));
            }

            app.MapPost("/upload/upload.do", portal.Upload);
            app.MapGet("/upload/download.do", portal.Download);

            app.MapGet("/tsfk/updateTsfkxx.do", (HttpRequest r) => !IsMonth(Q(r, "sbYm")) ? Fail("申报年月格式错误：" + Q(r, "sbYm")) : portal.Request("downloadTsfkxx", "TSFK_" + Q(r, "sbYm") + ".txt", "退税反馈 " + Q(r, "sbYm"),
                portal.Records("tszssb").Concat(portal.Records("dbtszssb")).Where(x => Month(x.sbrq) == Q(r, "sbYm")).Select(x => x.sbId + "," + x.fileName + "," + x.sbrq)));
            app.MapGet("/dzzssb/updateDzzssbfkxx.do", (HttpRequest r) => !IsMonth(Q(r, "sbYm")) ? Fail("申报年月格式错误：" + Q(r, "sbYm")) : portal.Request("Dzzssbfkdownload", "DZFK_" + Q(r, "sbYm") + ".txt", "单证反馈 " + Q(r, "code") + " " + Q(r, "sbYm"),
                portal.Records("dzzssb").Where(x => Month(x.sbrq) == Q(r, "sbYm")).Select(x => x.sbId + "," + x.fileName + "," + x.sbrq)));
            app.MapGet("/rzfp/updateRzfpDownload.do", (HttpRequest r) => portal.Request("RzfpDownload", "RZFP_" + Q(r, "sbYmQ") + "_" + Q(r, "sbYmZ") + ".txt", "认证发票 " + Q(r, "sbYmQ") + "-" + Q(r, "sbYmZ"),
                portal.Rows("fpList").Where(x => Between(Month(S(x, "kprq")), Q(r, "sbYmQ"), Q(r, "sbYmZ"))).Select(x => S(x, "fpno") + "," + S(x, "kprq"))));
            app.MapGet("/tsfk/queryTsfkxx.do", () => portal.Status("downloadTsfkxx"));
            app.MapGet("/dzzssb/queryDzzssbfkxx.do", () => portal.Status("Dzzssbfkdownload"));
            app.MapGet("/rzfp/queryRzfpDownload.do", () => portal.Status("RzfpDownload"));

            app.MapGet("/wbsj/queryFpxxList.do", (HttpRequest r) => Page(portal.Rows("fpList")
                .Where(x => Is(S(x, "fpno"), Q(r, "fpno")) && Between(S(x, "kprq"), Q(r, "beginKprq"), Q(r, "endKprq"))).ToList(), r));
            app.MapGet("/wbsj/queryBgdxxList.do", (HttpRequest r) => Page(portal.Rows("bgdList")
                .Where(x => Is(S(x, "bgdNo"), Q(r, "bgdNo")) && Between(S(x, "ljrq"), Q(r, "ljBeginDate"), Q(r, "ljEndDate")) && Is(S(x, "sbzt"), Q(r, "sbzt"))).ToList(), r));
            return app;
        }

        /// <summary>
        /// 上传：预审记录保存到clazz对应的列表并生成反馈文件，正式申报保存到lcId对应的列表
        /// </summary>
        private async Task<IResult> Upload(HttpRequest r)
        {
            IFormCollection form = await r.ReadFormAsync();
            if (form.Files.Count == 0)
            {
                return Fail("未收到上传文件");
            }
            string clazz = Q(r, "clazz");
            string list = clazz switch
            {
                "TsYsbUploader" => "tsysb",
                "DbTsYsbUploader" => "dbtsysb",
                "DzYsbUploader" => "dzysb",
                "zssbUploader" or "wdzxxbaZssbUploader" => ListName(Q(r, "lcId")),
                _ => null
            };
            if (list == null)
            {
                return Fail("未知的上传类型：" + clazz);
            }
            MemoryStream upload = new MemoryStream();
            await form.Files[0].CopyToAsync(upload);
            string text = Encoding.UTF8.GetString(upload.ToArray());
            int lineCount = text.Count(c => c == '\n') + (text.Length > 0 && !text.EndsWith('\n') ? 1 : 0);
            bool preCheck = clazz.EndsWith("YsbUploader");
            lock (gate)
            {
                lastId++;
                Record record = new Record { sbId = "SB" + lastId, fkId = "FK" + lastId, fileName = form["name"], sbrq = DateTime.Now.ToString("yyyy-MM-dd"), sbzt = preCheck ? "预审通过" : "已申报" };
                Records(list).Add(record);
                if (preCheck)
                {
                    files[record.fkId] = Encoding.UTF8.GetBytes("预审反馈 " + record.fileName + "\r\n大小 " + upload.Length + "\r\n行数 " + lineCount + "\r\n");
                }
            }
            return Results.Json(new { rltCode = "200" });
        }

        private IResult Download(HttpRequest r)
        {
            byte[] content;
            lock (gate)
            {
                content = feedbacks.TryGetValue(Q(r, "clazz"), out Feedback feedback) ? feedback.content : files.GetValueOrDefault(Q(r, "fileid"));
            }
            return content == null ? Results.Content(ErrorPage, "text/html; charset=utf-8") : Results.File(content, "application/octet-stream");
        }

        private IResult RecordPage(string list, HttpRequest r)
        {
            lock (gate)
            {
                return Page(Records(list).Where(x => Is(Month(x.sbrq), Q(r, "mailDate")) && Between(x.sbrq, Q(r, "beginDate"), Q(r, "endDate"))).ToList(), r);
            }
        }

        private IResult Info(string list, string sbId)
        {
            lock (gate)
            {
                Record record = Records(list).FirstOrDefault(x => x.sbId == sbId);
                return record == null ? Fail("未找到申报记录：" + sbId) : Results.Json(new { rltCode = "200", rltContent = record });
            }
        }

        private IResult ToZssb(string from, string to, string fkId, string sbId)
        {
            lock (gate)
            {
                Record record = Records(from).FirstOrDefault(x => x.sbId == sbId && x.fkId == fkId);
                if (record == null)
                {
                    return Fail("未找到反馈ID为" + fkId + "的预审记录：" + sbId);
                }
                Records(from).Remove(record);
                record.sbrq = DateTime.Now.ToString("yyyy-MM-dd");
                record.sbzt = "已申报";
                Records(to).Add(record);
                return Results.Json(new { rltCode = "200", rltMsg = "转正式申报成功" });
            }
        }

        private IResult Request(string kind, string fileName, string title, IEnumerable<string> lines)
        {
            lock (gate)
            {
                feedbacks[kind] = new Feedback { flag = "1", msg = "反馈已生成", filename = fileName, content = Encoding.UTF8.GetBytes(title + "\r\n" + string.Concat(lines.Select(x => x + "\r\n"))) };
            }
            return Results.Json(new { rltCode = "200", rltMsg = "申请成功" });
        }

        private IResult Status(string kind)
        {
            lock (gate)
            {
                return Results.Json(new { rltCode = "200", rltContent = feedbacks.GetValueOrDefault(kind) ?? new Feedback { flag = "0", msg = "无反馈申请", filename = "" } });
            }
        }

        private List<Record> Records(string list)
        {
            lock (gate)
            {
                if (!lists.TryGetValue(list, out List<Record> records))
                {
                    lists[list] = records = new List<Record>();
                }
                return records;
            }
        }

        private IEnumerable<JsonNode> Rows(string name)
        {
            return data[name]?.AsArray() ?? new JsonArray();
        }

        private static IResult Page<T>(List<T> rows, HttpRequest r)
        {
            int page = int.Parse(Q(r, "page"));
            int pageSize = int.Parse(Q(r, "pageSize"));
            return Results.Json(new { rltCode = "200", rltContent = new { resultCount = rows.Count, result = rows.Skip((page - 1) * pageSize).Take(pageSize) } });
        }

        private static IResult Fail(string msg)
        {
            return Results.Json(new { rltCode = "400", rltMsg = msg });
        }

        /// <summary>
        /// A0201003为单证正式申报，与dzzssb列表相同
        /// </summary>
        private static string ListName(string lcId)
        {
            return lcId == "A0201003" ? "dzzssb" : lcId;
        }

        private static string Q(HttpRequest r, string name)
        {
            return r.Query[name].ToString();
        }

        private static string S(JsonNode row, string name)
        {
            return row[name]?.ToString() ?? "";
        }

        private static string Month(string date)
        {
            return date.Length >= 7 ? date.Substring(0, 4) + date.Substring(5, 2) : date;
        }

        /// <summary>
        /// 申报年月为yyyyMM
        /// </summary>
        private static bool IsMonth(string value)
        {
            return value.Length == 6 && value.All(char.IsDigit);
        }

        private static bool Is(string value, string wanted)
        {
            return wanted == "" || value == wanted;
        }

        private static bool Between(string value, string from, string to)
        {
            return (from == "" || string.CompareOrdinal(value, from) >= 0) && (to == "" || string.CompareOrdinal(value, to) <= 0);
        }
    }
}

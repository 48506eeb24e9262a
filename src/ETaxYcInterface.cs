/*
 * Calls a remote web application at Host over HTTP, with one public method per operation: paged
 * list queries, multipart file uploads, status queries, file downloads and feedback requests. Each
 * request method runs the same session check first. GetCookieKeys names the cookie, and
 * GetCookieHeader builds a Cookie header from CookieDic, refreshing that map through
 * onGetLoginCookieDic when the key is missing. The method then returns 700 or 600 early, or sends
 * its request through HttpHelper with a fresh CookieContainer and maps the JSON envelope's rltCode
 * to a result code. A reply that cannot be read as JSON, or a download whose text contains html,
 * gives 600 and raises onRemoveCookieDic; other exceptions are logged and returned as code 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TALVILIO.OnlineDeclare.Entities;
using TALVILIO.OnlineDeclare.Entities.ETAX;

namespace TALVILIO.OnlineDeclare
{
    public class ETaxYcInterface
    {
        /// <summary>
        /// Folder path formed by appending "\ETaxLog" to the current AppDomain's application base
        /// directory.
        /// </summary>
        private string LogPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\ETaxLog";

        /// <summary>
        /// 主机地址
        /// </summary>
        private string Host = string.Empty;

        /// <summary>
        /// web cookie容器
        /// </summary>
        private Dictionary<string, string> CookieDic = new Dictionary<string, string>();

        /// <summary>
        /// 委托
        /// </summary>
        /// <returns></returns>
        public delegate Dictionary<bool, Dictionary<string, string>> GetLoginCookieDic();
        /// <summary>
        /// Cookie委托事件
        /// </summary>
        public event GetLoginCookieDic onGetLoginCookieDic;

        /// <summary>
        /// 委托
        /// </summary>
        /// <param name="keys"></param>
        public delegate void RemoveCookieDic(List<string> keys);
        /// <summary>
        /// 移除Cookie委托事件
        /// </summary>
        public event RemoveCookieDic onRemoveCookieDic;

        /// <summary>
        /// Stores the URL prefix and the cookie map that requests start from. Every URL below is
        /// Host followed directly by a relative path such as "tsysb/...", so host must end with a
        /// slash for the paths to join correctly. The dictionary is kept by reference, so entries
        /// the caller adds later are seen here until GetCookieHeader replaces the map with one
        /// returned by onGetLoginCookieDic.
        /// </summary>
        public ETaxYcInterface(string host, Dictionary<string, string> cookieDic)
        {
            Host = host;
            CookieDic = cookieDic;
        }

        /// <summary>
        /// 获取认证Cookie
        /// </summary>
        /// <param name="cookieKeys"></param>
        /// <returns></returns>
        public object[] GetCookieHeader(List<string> cookieKeys)
        {
            // Index 0 holds the header text and index 1 a boxed bool; callers read them back with
            // ToString and bool.Parse. The bool turns true only when onGetLoginCookieDic answers
            // under the true key, and every request method then returns code 700 without sending
            // anything.
            object[] cookieObj = new object[2];
            string cookieHeader = string.Empty;
            //安全验证
            bool ch = false;
            // An empty key list skips the loop entirely, so the method returns an empty header
            // with false, which every caller turns into code 600.
            if (cookieKeys.Count > 0)
            {
                #region 获取Cookie
                // cookieCount counts pairs appended in the current pass and ends the while loop
                // once it reaches the key count; getMisCount counts refreshes answered under the
                // false key; isFresh marks a pass that stopped on a missing key.
                int cookieCount = 0;
                int getMisCount = 0;
                bool isFresh = false;
                // Each pass walks the keys in order and ends either with all of them appended or
                // at the first key CookieDic lacks. Example: keys [YCSBSSIONID] and CookieDic
                // holding YCSBSSIONID=abc give "YCSBSSIONID=abc;" in one pass, cookieCount becomes
                // 1, the loop ends, and the trim below yields "YCSBSSIONID=abc" with false.
                while (cookieCount < cookieKeys.Count)
                {
                    foreach (string key in cookieKeys)
                    {
                        if (CookieDic.ContainsKey(key))
                        {
                            // Pairs are written as key=value followed by a semicolon. A key listed
                            // twice in cookieKeys is appended and counted once per occurrence, so
                            // duplicates still let the loop finish.
                            cookieHeader = cookieHeader + key + "=" + CookieDic[key] + ";";
                            cookieCount++;
                        }
                        else
                        {
                            //刷新Cookie
                            isFresh = true;
                            // Leaving the foreach keeps the pairs appended so far in cookieHeader;
                            // they survive into the result only if the while loop is left without
                            // a successful retry.
                            break;
                        }
                    }
                    if (isFresh)
                    {
                        // After four refreshes that each came back under the false key, and a pass
                        // with the fourth refresh's cookies that still misses a key, the loop gives
                        // up and returns whatever header it has. This path skips the TrimEnd below.
                        if (getMisCount == 4)
                        {
                            cookieObj[0] = cookieHeader;
                            cookieObj[1] = ch;
                            return cookieObj;
                        }
                        // With no handler attached, the else branch leaves the loop, and the
                        // header built before the missing key, possibly empty, is returned with
                        // false.
                        if (onGetLoginCookieDic != null)
                        {
                            // The handler runs synchronously on the calling thread. Its answer is
                            // checked for the true key first, so a dictionary holding both keys is
                            // handled as the true case.
                            Dictionary<bool, Dictionary<string, string>> getCookie = onGetLoginCookieDic();
                            //判断key是否包含true或false
                            if (getCookie.Keys.Contains(true))
                            {
                                // Only the number of cookies received is logged, wrapped in an
                                // exception under the "test" tag; no cookie values are written.
                                YcsbCommonFunction.WriteExceptionLog(new Exception(getCookie[true].Count.ToString()), "test");
                                // The true case adopts the new map but breaks out at once, without
                                // another pass. The returned header therefore holds only pairs
                                // found before the refresh, and ch = true makes every caller
                                // return 700.
                                CookieDic = getCookie[true];
                                ch = true;
                                break;
                            }
                            else if (getCookie.Keys.Contains(false))
                            {
                                YcsbCommonFunction.WriteExceptionLog(new Exception(getCookie[false].Count.ToString()), "test");
                                // The false case adopts the new map, and after the resets below
                                // the while loop makes a full new pass over the keys with it.
                                CookieDic = getCookie[false];
                            }
                            else
                            {
                                YcsbCommonFunction.WriteExceptionLog(new Exception("未获取到数据"), "test");
                                // A dictionary with neither key ends the loop; the header built
                                // before the refresh is returned with false.
                                break;
                            }
                            // Clearing the header and count lets the next pass rebuild the header
                            // from the new CookieDic instead of appending to pairs from the old
                            // one.
                            isFresh = false;
                            cookieHeader = string.Empty;
                            cookieCount = 0;
                            getMisCount++;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                #endregion
            }

            // TrimEnd strips every trailing semicolon, turning "A=1;B=2;" into "A=1;B=2". An empty
            // header is returned unchanged, and callers read it as no session.
            if (!string.IsNullOrEmpty(cookieHeader))
            {
                cookieHeader = cookieHeader.TrimEnd(';');
            }
            cookieObj[0] = cookieHeader;
            cookieObj[1] = ch;
            return cookieObj;
        }

        /// <summary>
        /// Every branch, default included, adds the same single name. The result is therefore a
        /// one-element list holding YCSBSSIONID whatever cookieType is, and GetCookieHeader looks
        /// up just that key in CookieDic.
        /// </summary>
        public List<string> GetCookieKeys(ETaxCookieTypeEnum cookieType)
        {
            List<string> cookieKeys = new List<string>();
            switch (cookieType)
            {
                case ETaxCookieTypeEnum.DEFAULT:
                    cookieKeys.Add("YCSBSSIONID");
                    break;
                case ETaxCookieTypeEnum.YSB_LIST:
                    cookieKeys.Add("YCSBSSIONID");
                    break;
                default:
                    cookieKeys.Add("YCSBSSIONID");
                    break;
            }
            return cookieKeys;
        }

        /// <summary>
        /// Pages through the pre-declaration list until the server's resultCount is covered. Pages
        /// from every response are appended to ysbList. A JSON parse error returns 600 and also
        /// clears the session cookies through onRemoveCookieDic.
        /// </summary>
        public ETaxYsbListResultEntity YSB_LIST(string uploadYm, ETaxYwlx ywlx, string lcId = "")
        {
            // ysbList is created before the try, so callers get a non-null list on every return
            // path, including the early 700 and 600 returns and both catch blocks.
            ETaxYsbListResultEntity ysbResult = new ETaxYsbListResultEntity();
            ysbResult.ysbList = new List<ETaxYsbResultEntity>();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.YSB_LIST);
                // This is the session check repeated in every request method. A true flag at index
                // 1 means a refresh answered under the true key and is reported as 700 before any
                // request. An empty header means no session cookie was found and is reported as
                // 600 without raising onRemoveCookieDic.
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    ysbResult.CODE = "700";
                    ysbResult.MSG = ResultCodeEnum.跳过登录.ToString();
                    return ysbResult;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    ysbResult.CODE = "600";
                    ysbResult.MSG = ResultCodeEnum.登录失败.ToString();
                    return ysbResult;
                }

                // page starts at 1 and rowCount at 1, so the first test, 1 >= ETaxPageSize * 0,
                // always passes. After each page, rowCount holds the server's total and page has
                // advanced. With a page size of 20 and a total of 45, the tests are 45 >= 20 and
                // 45 >= 40, then 45 >= 60 fails, giving three requests. A total of exactly 40
                // passes 40 >= 40 and makes a third request, while a total of 0 stops after the
                // first.
                int page = 1;
                int rowCount = 1;
                while (rowCount >= (YcsbCommonInfo.ETaxPageSize * (page - 1)))
                {
                    // url stays empty when ywlx matches none of the branches, or for QTZSSB when
                    // lcId is empty or unlisted. new Uri("") then throws UriFormatException, and
                    // the outer catch reports code 0 with an empty list.
                    string url = "";
                    if (ETaxYwlx.TSYSB.Equals(ywlx))
                    {
                        // uploadYm goes in as the mailDate value exactly as given, with no
                        // escaping, so it must already be valid inside a query string.
                        url = Host + "tsysb/queryTsYsbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&mailDate=" + uploadYm;
                    }
                    else if (ETaxYwlx.WZFYSB.Equals(ywlx))
                    {
                        url = Host + "dbtsysb/queryDbTsYsbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&mailDate=" + uploadYm;
                    }
                    else if (ETaxYwlx.DZYSB.Equals(ywlx))
                    {
                        url = Host + "dzysb/queryDzYsbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&mailDate=" + uploadYm;
                    }
                    else if (ETaxYwlx.QTZSSB.Equals(ywlx))
                    {
                        // For QTZSSB the endpoint and lcId replace the mailDate filter, so
                        // uploadYm is not sent. A0402001 selects a different list endpoint from
                        // the other three listed values.
                        if (!string.IsNullOrEmpty(lcId))
                        {
                            switch (lcId)
                            {
                                case "A0401001":
                                case "A0405001":
                                case "A0404001":
                                    url = Host + "zssb/queryZssbList.do?lcId=" + lcId + "&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=2";
                                    break;
                                case "A0402001":
                                    url = Host + "wdzxxZssb/queryWdzxxbaZssbList.do?lcId=" + lcId + "&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=2";
                                    break;
                                case "A0306001":
                                    // Only this lcId also sends empty beginDate and endDate
                                    // parameters, which the other QTZSSB cases leave out.
                                    url = Host + "zssb/queryZssbList.do?lcId=" + lcId + "&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=2&beginDate=&endDate=";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    Uri uri = new Uri(url);
                    // A new CookieContainer is built for each request and holds only the header
                    // built above. It is set against this request's Uri so the cookie goes to that
                    // host.
                    CookieContainer cookie = new CookieContainer();//连接容器
                    cookie.SetCookies(uri, cookieHeader);

                    // This GET sits outside the inner try. Network errors and failures while
                    // reading the body therefore reach the outer catch and give code 0, not 600,
                    // and they do not clear the session cookies.
                    HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                    string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                    try
                    {
                        // The inner try covers parsing and field access. A body that is not JSON,
                        // such as an HTML page, and a JSON object missing rltCode, rltContent,
                        // resultCount or result all throw here and end in the 600 branch. A
                        // non-200 reply without rltMsg ends there too.
                        JObject jObject = JObject.Parse(result);
                        if ("200".Equals(jObject["rltCode"].ToString()))
                        {
                            ysbResult.CODE = "200";
                            ysbResult.MSG = ResultCodeEnum.操作成功.ToString();
                            // rltContent is re-parsed from its ToString form, which accepts either
                            // a nested JSON object or a JSON string that holds an object.
                            JObject content = JObject.Parse(jObject["rltContent"].ToString());
                            // resultCount is the total across all pages, not the size of this
                            // page; the while condition compares it against rows already
                            // requested.
                            rowCount = Convert.ToInt32(content["resultCount"].ToString());
                            page++;
                            List<ETaxYsbResultEntity> ysb = JsonConvert.DeserializeObject<List<ETaxYsbResultEntity>>(content["result"].ToString());
                            ysbResult.ysbList.AddRange(ysb);
                        }
                        else
                        {
                            // Setting rowCount to -1 fails the loop test for any page number, so
                            // the loop ends with 400 and the server's rltMsg. Rows from earlier
                            // successful pages stay in ysbList.
                            rowCount = -1;
                            ysbResult.CODE = "400";
                            ysbResult.MSG = jObject["rltMsg"].ToString();
                        }

                    }
                    catch (Exception ex)
                    {
                        //json解析错误
                        YcsbCommonFunction.WriteExceptionLog(ex, "预申报数据列表");
                        // The raw response body is logged wrapped in an exception, so the unparsed
                        // text can be inspected beside the parse error logged just above.
                        YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                        ysbResult.CODE = "600";
                        ysbResult.MSG = ResultCodeEnum.登录失败.ToString();
                        if (onRemoveCookieDic != null)
                        {
                            // The handler receives the same key list that built the header, so it
                            // knows which cookies to drop. The early 600 return above, taken when
                            // no header was built, does not raise this event.
                            onRemoveCookieDic(cookieKeys);
                        }
                        // Returning here stops paging; rows gathered from earlier pages remain in
                        // ysbList while CODE becomes 600.
                        return ysbResult;
                    }
                }
                return ysbResult;
            }
            catch (Exception ex)
            {
                // This catch receives failures outside the parsing try: building the Uri, the HTTP
                // call, reading the body, or bool.Parse on the flag. Rows already gathered remain
                // in ysbList.
                YcsbCommonFunction.WriteExceptionLog(ex, "预申报数据列表");
                ysbResult.CODE = "0";
                ysbResult.MSG = ResultCodeEnum.失败.ToString();
                return ysbResult;
            }

        }

        /// <summary>
        /// Uploads the file at filePath as a multipart POST, together with a fixed set of form
        /// fields, to an upload endpoint chosen by ywlx; only TSYSB and WZFYSB select one. An
        /// rltCode of 200 gives 200. Any other rltCode gives 0 with a fixed message rather than the
        /// server's, and a reply that cannot be parsed gives 600 and clears the session cookies.
        /// </summary>
        public ETaxResultEntity TSYS_UP(string fileName, string filePath, ETaxYwlx ywlx)
        {
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                string ywUrl = string.Empty;
                switch (ywlx)
                {
                    case ETaxYwlx.TSYSB://一般退税
                        // Both cases post to the same upload.do handler and differ only in the
                        // clazz and method query values.
                        ywUrl = "upload/upload.do?clazz=TsYsbUploader&method=TsYsbUploadFile&ext=1&isShowMsg=0&ywType=QT";
                        break;
                    case ETaxYwlx.WZFYSB://委执法退税
                        ywUrl = "upload/upload.do?clazz=DbTsYsbUploader&method=DbTsYsbUploadFile&ext=1&isShowMsg=0&ywType=QT";
                        break;
                    default:
                        break;
                }

                // Host is joined to the relative path with no separator, as in the other methods.
                string url = Host + ywUrl;
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                long fileLength = 0;
                // The file is opened only to read its length for the size field and is closed
                // before the POST. With FileShare.None the open fails while any other handle is
                // open on the file. A missing file also throws, and both cases end in the outer
                // catch with code 0 before any request is sent.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileLength = fs.Length;
                }
                // These form fields go beside the file. name is the caller's fileName, which need
                // not match the file on disk, and size is the byte count read above.
                NameValueCollection keyValuePairs = new NameValueCollection();
                keyValuePairs.Add("needFlzl", "false");
                keyValuePairs.Add("inShen", "false");
                keyValuePairs.Add("selfCheck", "false");
                keyValuePairs.Add("selfCheckAndShen", "false");
                keyValuePairs.Add("id", "WU_FILE_0");
                keyValuePairs.Add("name", fileName);
                // The type value is sent exactly as written, spaces included; the other upload
                // methods send the same string.
                keyValuePairs.Add("type", "application / x - zip - compressed");
                // The "r" format produces an RFC1123 date string, for example "Mon, 01 Jan 2024
                // 08:00:00 GMT". It does not convert, so the time is taken as UTC.
                keyValuePairs.Add("lastModifiedDate", DateTime.UtcNow.ToString("r"));
                keyValuePairs.Add("size", fileLength.ToString());
                // The path and fields go to HttpHelper together, and the file content is read
                // there, after the length above was taken.
                HttpWebResponse response = HttpHelper.CreatePostHttpResponse(url, 30000, filePath, keyValuePairs, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        // A failed upload reports 0 with a fixed message, unlike the list queries,
                        // which report 400 with rltMsg.
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    // As in the list methods, an unreadable reply is taken as a lost session and
                    // the cookie key is handed back for removal.
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                // Errors before or during the POST, including the file open above, land here with
                // code 0.
                YcsbCommonFunction.WriteExceptionLog(ex, "预审上传数据");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }

        }
        /// <summary>
        /// Fetches the record for one sbid from an endpoint chosen by ywlx; TSYSB, DZYSB and WZFYSB
        /// are handled. On rltCode 200 the rltContent is deserialized into a new
        /// ETaxSbResultEntity, and CODE and MSG are then set on that new object. Other codes give
        /// 400 with the server's rltMsg.
        /// </summary>
        public ETaxSbResultEntity TSYS_SEL(string sbid, ETaxYwlx ywlx)
        {
            ETaxSbResultEntity resultEntity = new ETaxSbResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                string url = "";
                // Any other ywlx leaves url empty; the Uri constructor then throws and the method
                // returns code 0.
                if (ETaxYwlx.TSYSB.Equals(ywlx))
                {
                    // sbid is inserted unescaped, so it must already be valid in a query string.
                    url = Host + "tsysb/queryTsYsbInfo.do?sbId=" + sbid + "&rnd=" + YcsbCommonFunction.GetRandomStr();
                }
                else if (ETaxYwlx.DZYSB.Equals(ywlx))
                {
                    url = Host + "dzysb/queryDzYsbItem.do?sbId=" + sbid + "&rnd=" + YcsbCommonFunction.GetRandomStr();

                }
                else if (ETaxYwlx.WZFYSB.Equals(ywlx))
                {
                    url = Host + "dbtsysb/queryDbTsYsbInfo.do?sbId=" + sbid + "&rnd=" + YcsbCommonFunction.GetRandomStr();
                }
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "text/html", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        // Deserialization replaces resultEntity with a new object, so CODE and MSG
                        // must be assigned after this line or they would be lost.
                        resultEntity = JsonConvert.DeserializeObject<ETaxSbResultEntity>(jObject["rltContent"].ToString());
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        // On failure the original empty entity is returned, with only CODE and the
                        // server's rltMsg filled in.
                        resultEntity.CODE = "400";
                        resultEntity.MSG = jObject["rltMsg"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(ex, "退税预审状态查询");
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;

            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税预审状态查询");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// Downloads a file by id from the shared download.do endpoint, with the clazz and method
        /// values chosen by ywlx. The body is kept as raw bytes in fileContent. A body whose text
        /// contains html is taken as a page instead of a file, reported as 600, and the session
        /// cookies are cleared.
        /// </summary>
        public ETaxFkResultEntity TSYS_DOWN(string id, ETaxYwlx ywlx)
        {
            ETaxFkResultEntity resultEntity = new ETaxFkResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = "";
                if (ETaxYwlx.TSYSB.Equals(ywlx))
                {
                    // The three branches differ only in the downloader class and method names; any
                    // other ywlx leaves url empty and gives code 0.
                    url = Host + "upload/download.do?fileid=" + id + "&clazz=TsYsbDownloader&method=TsYsbDownloadFile";
                }
                else if (ETaxYwlx.DZYSB.Equals(ywlx))
                {
                    url = Host + "upload/download.do?fileid=" + id + "&clazz=DzYsbDownloader&method=DzYsbDownloadFile";
                }
                else if (ETaxYwlx.WZFYSB.Equals(ywlx))
                {
                    url = Host + "upload/download.do?fileid=" + id + "&clazz=DbTsYsbDownloader&method=DbTsYsbDownloadFile";
                }
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);

                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "multipart/form-data", null, cookie);
                Stream responseStream = HttpHelper.GetResponseStream(response);
                // The whole body is read into a byte array before any check, and fileContent keeps
                // exactly these bytes.
                byte[] outPut = HttpHelper.StreamToBytes(responseStream);
                // The bytes are decoded as UTF-8 only for the test below. Any case of "html"
                // anywhere in the text, for example "<HTML>", marks the reply as a page rather
                // than a file.
                string outputResult = Encoding.UTF8.GetString(outPut);
                //check response
                if (outputResult.ToLower().Contains("html"))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                else
                {
                    // Success sets both CODE and MSG here, unlike TSFK_DOWN and DZFK_DOWN, which
                    // leave MSG unset.
                    resultEntity.CODE = "200";
                    resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    resultEntity.fileContent = outPut;
                    return resultEntity;
                }

            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税预审反馈下载");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }
        /// <summary>
        /// Sends one GET carrying fkId and sbId to an endpoint chosen by ywlx; TSZSSB, DZZSSB and
        /// WZFZSSB are handled. The return type is ETaxResultEntity, but an ETaxSbResultEntity is
        /// built and returned through it, so callers see only the base members unless they cast.
        /// </summary>
        public ETaxResultEntity TSZSSB_UP(string fkId, string sbId, ETaxYwlx ywlx)
        {
            ETaxSbResultEntity resultEntity = new ETaxSbResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = "";
                if (ETaxYwlx.TSZSSB.Equals(ywlx))
                {
                    // fkId and sbId are inserted unescaped. The flzlFlag and flzl values are fixed
                    // and the same for all three endpoints.
                    url = Host + "tsysb/ysbTozssb.do?fkId=" + fkId + "&sbId=" + sbId + "&flzlFlag=0&flzl=1&rnd=" + YcsbCommonFunction.GetRandomStr();
                }
                else if (ETaxYwlx.DZZSSB.Equals(ywlx))
                {
                    //单证正式申报
                    url = Host + "dzysb/dzYsbToZssb.do?fkId=" + fkId + "&sbId=" + sbId + "&flzlFlag=0&flzl=1&rnd=" + YcsbCommonFunction.GetRandomStr();
                }
                else if (ETaxYwlx.WZFZSSB.Equals(ywlx))
                {
                    url = Host + "dbtsysb/dbYsbTozssb.do?fkId=" + fkId + "&sbId=" + sbId + "&flzlFlag=0&flzl=1&rnd=" + YcsbCommonFunction.GetRandomStr();
                }
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);

                // Any ywlx other than the three above leaves url empty, so the Uri built just
                // before this call throws and the method reports code 0.
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "text/html", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        // In this branch rltCode is "200", so CODE ends up "200" as in the other
                        // methods, while MSG carries the server's own text instead of the fixed
                        // success message.
                        resultEntity.CODE = jObject["rltCode"].ToString();
                        resultEntity.MSG = jObject["rltMsg"].ToString();
                    }
                    else
                    {
                        // A failing reply keeps the server's message and reports 400.
                        resultEntity.CODE = "400";
                        resultEntity.MSG = jObject["rltMsg"].ToString();
                    }

                }
                catch (Exception ex)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(ex, "退税正式申报上传");
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;

            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税正式申报上传");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }

        }

        /// <summary>
        /// Pages through a list chosen by ywlx, or for QTZSSB by tabType, and gathers every page
        /// into ysbList using the same paging rule as YSB_LIST. beginDate and endDate are sent only
        /// for TSZSSB, DZZSSB, WZFZSSB and the WUXX tab; the other tabs carry a fixed lcId and no
        /// dates. Result codes follow YSB_LIST.
        /// </summary>
        public ETaxZSSBListResultEntity ZSSB_LIST(string beginDate, string endDate, ETaxYwlx ywlx, string tabType = "")
        {
            ETaxZSSBListResultEntity zssbResult = new ETaxZSSBListResultEntity();
            zssbResult.ysbList = new List<ETaxZSSBResultEntity>();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.YSB_LIST);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    zssbResult.CODE = "700";
                    zssbResult.MSG = ResultCodeEnum.跳过登录.ToString();
                    return zssbResult;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    zssbResult.CODE = "600";
                    zssbResult.MSG = ResultCodeEnum.登录失败.ToString();
                    return zssbResult;
                }

                int page = 1;
                int rowCount = 1;
                while (rowCount >= (YcsbCommonInfo.ETaxPageSize * (page - 1)))
                {
                    string url = "";
                    // ywlx is compared by its enum name through ToString. This selects the same
                    // members as comparing values directly, but only while the member names stay
                    // as written.
                    if (("TSZSSB").Equals(ywlx.ToString()))//一般正式申报
                    {
                        // beginDate and endDate are appended unescaped as given.
                        url = Host + "tszssb/queryTszssbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4&beginDate=" + beginDate + "&endDate=" + endDate;
                    }
                    else if (("DZZSSB").Equals(ywlx.ToString()))//单证正式申报
                    {
                        url = Host + "dzzssb/queryDzzssbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4&beginDate=" + beginDate + "&endDate=" + endDate;
                    }
                    else if (("QTZSSB").Equals(ywlx.ToString()))//其他
                    {
                        if (!string.IsNullOrEmpty(tabType))
                        {
                            // Each tabType maps to one lcId on the zssb list endpoint, except
                            // WUXX, which builds the same dbtszssb URL as the WZFZSSB branch
                            // below. An empty or unlisted tabType leaves url empty and ends with
                            // code 0.
                            switch (tabType)
                            {
                                case "WUXX":
                                    url = Host + "dbtszssb/queryDbTszssbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4&beginDate=" + beginDate + "&endDate=" + endDate;
                                    break;
                                case "XXCX":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0401001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                case "YQSB":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0405001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                case "SH":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0404001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                case "WTDB":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0109001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                case "JLSB":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0306001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                case "JLHX":
                                    url = Host + "zssb/queryZssbList.do?lcId=A0307001&rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (ETaxYwlx.WZFZSSB.ToString().Equals(ywlx.ToString()))
                    {
                        url = Host + "dbtszssb/queryDbTszssbList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&gridFlag=4&beginDate=" + beginDate + "&endDate=" + endDate;
                    }
                    Uri uri = new Uri(url);
                    CookieContainer cookie = new CookieContainer();//连接容器
                    cookie.SetCookies(uri, cookieHeader);

                    // The request and paging follow YSB_LIST. A failure on page two or later keeps
                    // rows from earlier pages in ysbList while CODE changes to 400 or 600.
                    HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                    string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                    try
                    {
                        JObject jObject = JObject.Parse(result);
                        if ("200".Equals(jObject["rltCode"].ToString()))
                        {
                            zssbResult.CODE = "200";
                            zssbResult.MSG = ResultCodeEnum.操作成功.ToString();

                            JObject content = JObject.Parse(jObject["rltContent"].ToString());
                            // resultCount is the overall total; with page size n, paging continues
                            // while that total is at least n times the number of pages already
                            // fetched.
                            rowCount = Convert.ToInt32(content["resultCount"].ToString());
                            page++;
                            List<ETaxZSSBResultEntity> ysb = JsonConvert.DeserializeObject<List<ETaxZSSBResultEntity>>(content["result"].ToString());
                            zssbResult.ysbList.AddRange(ysb);
                        }
                        else
                        {
                            // Setting -1 stops the loop at its next test, leaving 400 and rltMsg
                            // as the final result.
                            rowCount = -1;
                            zssbResult.CODE = "400";
                            zssbResult.MSG = jObject["rltMsg"].ToString();
                        }

                    }
                    catch (Exception)
                    {
                        //json解析错误
                        YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                        // Unlike YSB_LIST, only the response text is logged here, not the parse
                        // exception.
                        zssbResult.CODE = "600";
                        zssbResult.MSG = ResultCodeEnum.登录失败.ToString();
                        if (onRemoveCookieDic != null)
                        {
                            onRemoveCookieDic(cookieKeys);
                        }
                        return zssbResult;
                    }
                }
                return zssbResult;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "正式申报数据列表");
                zssbResult.CODE = "0";
                zssbResult.MSG = ResultCodeEnum.失败.ToString();
                return zssbResult;
            }

        }

        /// <summary>
        /// 依职权申报-单证退税 外贸数据上传
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ETaxResultEntity DZYS_UP(string fileName, string filePath)
        {
            // Uploads to the single DzYsbUploader endpoint. The fields match TSYS_UP except that
            // id is WU_FILE_1 rather than WU_FILE_0.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = Host + "upload/upload.do?clazz=DzYsbUploader&method=DzYsbUploadFile&ext=1&isShowMsg=0&ywType=QT";
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                long fileLength = 0;
                // As in TSYS_UP, the exclusive open only reads the length. A missing file or one
                // held open elsewhere gives code 0 before the POST.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileLength = fs.Length;
                }
                NameValueCollection keyValuePairs = new NameValueCollection();
                keyValuePairs.Add("needFlzl", "false");
                keyValuePairs.Add("inShen", "false");
                keyValuePairs.Add("selfCheck", "false");
                keyValuePairs.Add("selfCheckAndShen", "false");
                keyValuePairs.Add("id", "WU_FILE_1");
                keyValuePairs.Add("name", fileName);
                keyValuePairs.Add("type", "application / x - zip - compressed");
                keyValuePairs.Add("lastModifiedDate", DateTime.UtcNow.ToString("r"));
                keyValuePairs.Add("size", fileLength.ToString());
                // The rltCode mapping matches TSYS_UP: 200 on success, 0 for any other code, 600
                // for an unreadable reply.
                HttpWebResponse response = HttpHelper.CreatePostHttpResponse(url, 30000, filePath, keyValuePairs, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "单证预审上传");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 单证正式申报 外贸数据上传
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ETaxResultEntity DZZSSB_UP(string fileName, string filePath)
        {
            // Posts to the zssbUploader endpoint with a fixed lcId in the query. Compared with
            // TSYS_UP and DZYS_UP, inShen is sent as "true" and the query adds isSelfCheck=false.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                // The lcId in this query is fixed and does not come from a parameter.
                string url = Host + "upload/upload.do?clazz=zssbUploader&method=zssbUploader&ext=1&isShowMsg=0&isSelfCheck=false&ywType=QT&lcId=A0201003";
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                long fileLength = 0;
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileLength = fs.Length;
                }
                NameValueCollection keyValuePairs = new NameValueCollection();
                keyValuePairs.Add("needFlzl", "false");
                // inShen is "true" here and in ZSSB_UP, and "false" in the other upload methods.
                keyValuePairs.Add("inShen", "true");
                keyValuePairs.Add("selfCheck", "false");
                keyValuePairs.Add("selfCheckAndShen", "false");
                keyValuePairs.Add("id", "WU_FILE_0");
                keyValuePairs.Add("name", fileName);
                keyValuePairs.Add("type", "application / x - zip - compressed");
                keyValuePairs.Add("lastModifiedDate", DateTime.UtcNow.ToString("r"));
                keyValuePairs.Add("size", fileLength.ToString());
                HttpWebResponse response = HttpHelper.CreatePostHttpResponse(url, 30000, filePath, keyValuePairs, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "单证正式申报上传");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }


        /// <summary>
        /// 其他正式申报-外贸数据上传
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <param name="lcId">流程ID</param>
        /// <returns></returns>
        public ETaxResultEntity ZSSB_UP(string fileName, string filePath, string lcId)
        {
            // Follows the same upload pattern as DZZSSB_UP, inShen "true" included, but builds the
            // URL from the lcId the caller passes.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                string url = string.Empty;
                // A0402001 uses its own uploader class with isSelfCheck=true. A0401001, A0405001
                // and A0404001 share the zssbUploader URL and pass their own lcId. A0306001,
                // A0307001 and A0308001 all post with lcId=A0306001 in the query. Any other lcId
                // leaves url empty, and new Uri throws before the file is opened, giving code 0.
                switch (lcId)
                {
                    case "A0402001":
                        url = Host + "upload/upload.do?clazz=wdzxxbaZssbUploader&method=wdzxxbaZssbUploader&ext=1&isShowMsg=0&isSelfCheck=true&ywType=QT&lcId=A0402001";
                        break;
                    case "A0401001":
                    case "A0405001":
                    case "A0404001":
                        url = Host + "upload/upload.do?clazz=zssbUploader&method=zssbUploader&ext=1&isShowMsg=0&isSelfCheck=false&ywType=QT&lcId=" + lcId;
                        break;
                    case "A0306001":
                    case "A0307001":
                    case "A0308001":
                        url = Host + "upload/upload.do?clazz=zssbUploader&method=zssbUploader&ext=1&isShowMsg=0&isSelfCheck=false&ywType=QT&lcId=A0306001";
                        break;
                    default:
                        break;
                }

                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                long fileLength = 0;
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileLength = fs.Length;
                }
                NameValueCollection keyValuePairs = new NameValueCollection();
                keyValuePairs.Add("needFlzl", "false");
                keyValuePairs.Add("inShen", "true");
                keyValuePairs.Add("selfCheck", "false");
                keyValuePairs.Add("selfCheckAndShen", "false");
                keyValuePairs.Add("id", "WU_FILE_0");
                keyValuePairs.Add("name", fileName);
                keyValuePairs.Add("type", "application / x - zip - compressed");
                keyValuePairs.Add("lastModifiedDate", DateTime.UtcNow.ToString("r"));
                keyValuePairs.Add("size", fileLength.ToString());
                // The fields are the same for every lcId; only the URL changes between cases.
                HttpWebResponse response = HttpHelper.CreatePostHttpResponse(url, 30000, filePath, keyValuePairs, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "其他正式申报上传");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 委执法 预审
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ETaxResultEntity WZFTSYS_UP(string fileName, string filePath)
        {
            // Posts to the same DbTsYsbUploader URL with the same fields that TSYS_UP uses for
            // WZFYSB. The two calls therefore send equivalent requests, differing only in the
            // lastModifiedDate taken at call time.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = Host + "upload/upload.do?clazz=DbTsYsbUploader&method=DbTsYsbUploadFile&ext=1&isShowMsg=0&ywType=QT";
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                long fileLength = 0;
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    fileLength = fs.Length;
                }
                NameValueCollection keyValuePairs = new NameValueCollection();
                keyValuePairs.Add("needFlzl", "false");
                keyValuePairs.Add("inShen", "false");
                keyValuePairs.Add("selfCheck", "false");
                keyValuePairs.Add("selfCheckAndShen", "false");
                keyValuePairs.Add("id", "WU_FILE_0");
                keyValuePairs.Add("name", fileName);
                keyValuePairs.Add("type", "application / x - zip - compressed");
                keyValuePairs.Add("lastModifiedDate", DateTime.UtcNow.ToString("r"));
                keyValuePairs.Add("size", fileLength.ToString());
                HttpWebResponse response = HttpHelper.CreatePostHttpResponse(url, 30000, filePath, keyValuePairs, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "单证正式申报上传");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 反馈申请
        /// </summary>
        /// <param name="uploadYm"></param>
        /// <returns></returns>
        public ETaxResultEntity TSFK_UP(string uploadYm)
        {
            // Sends a GET with uploadYm as sbYm and expects only a status back. A parsed reply
            // with rltCode 200 skips the inner if and falls through to the assignment after the
            // try, which sets CODE to 200 and leaves MSG at the entity's initial value.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                // uploadYm is inserted unescaped as the sbYm value.
                string url = Host + "tsfk/updateTsfkxx.do?sbYm=" + uploadYm + "&rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    // Only the code is read; any rltContent in a successful reply is ignored.
                    if (!"200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                        return resultEntity;
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                // This line is reached only when the reply parsed and rltCode was 200, because
                // every other path returns earlier.
                resultEntity.CODE = "200";
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税依职权反馈下载申请");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }

        }

        /// <summary>
        /// 反馈申请查询
        /// </summary>
        /// <returns></returns>
        public ETaxFkStatuseEntity TSFK_SEL()
        {
            // Reads three status values from the tsfk query endpoint into fk_flag, fk_msg and
            // filename. Any rltCode other than 200 gives 400 with rltMsg.
            ETaxFkStatuseEntity resultEntity = new ETaxFkStatuseEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = Host + "tsfk/queryTsfkxx.do?rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();

                        JObject content = JObject.Parse(jObject["rltContent"].ToString());
                        // A missing flag, msg or filename field makes ToString run on a null
                        // token. The catch below then handles it like an unparseable body, giving
                        // 600 and clearing the session cookies.
                        resultEntity.fk_flag = content["flag"].ToString();
                        resultEntity.fk_msg = content["msg"].ToString();
                        resultEntity.filename = content["filename"].ToString();
                    }
                    else
                    {
                        // The server's message is passed through unchanged for a failing code.
                        resultEntity.CODE = "400";
                        resultEntity.MSG = jObject["rltMsg"].ToString();
                    }

                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;

            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税依职权反馈申请状态查询");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 反馈申请下载
        /// </summary>
        /// <returns></returns>
        public ETaxFkResultEntity TSFK_DOWN()
        {
            // Downloads from download.do without an id; fileid carries the literal text undefined.
            // The body is kept as bytes, and a body containing html is treated as a page and
            // reported as 600.
            ETaxFkResultEntity resultEntity = new ETaxFkResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                string url = Host + "upload/download.do?fileid=undefined&clazz=downloadTsfkxx&method=downloadTsfkxx";
                Uri uri = new Uri(url);
                // An empty header dictionary is passed where the other GET calls pass null.
                Dictionary<string, string> dic_headers = new Dictionary<string, string>();
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);

                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "text/html", dic_headers, cookie);
                // GetResponseStringStream returns the body as a byte array here, in place of the
                // GetResponseStream and StreamToBytes pair used by TSYS_DOWN; the html test that
                // follows is the same.
                byte[] outPut = HttpHelper.GetResponseStringStream(response, Encoding.UTF8);
                string outputResult = Encoding.UTF8.GetString(outPut);
                //check response
                if (outputResult.ToLower().Contains("html"))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                // On success only fileContent and CODE are set, and MSG keeps its initial value.
                // The method has a single return after the try, so the catch falls through to it
                // with code 0.
                resultEntity.fileContent = outPut;
                resultEntity.CODE = "200";
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税依职权反馈数据下载");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
            }
            return resultEntity;
        }

        /// <summary>
        /// 反馈申请
        /// </summary>
        /// <param name="uploadYm"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ETaxResultEntity DZFK_UP(string uploadYm, ETaxYcsbDzType type)
        {
            // Works like TSFK_UP but on the dzzssb endpoint, with type sent as the code parameter.
            // The same fall-through sets 200 when the reply parses with rltCode 200.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                // type.ToString() gives the member name, not its number, so renaming a member of
                // ETaxYcsbDzType changes the value the server receives.
                string url = Host + "dzzssb/updateDzzssbfkxx.do?sbYm=" + uploadYm + "&code=" + type.ToString() + "&rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if (!"200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                        return resultEntity;
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                // Reached only after a parsed reply with rltCode 200; MSG is left unset on
                // success.
                resultEntity.CODE = "200";
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税依职权反馈下载申请");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }

        }
        /// <summary>
        /// 单证反馈申请查询
        /// </summary>
        /// <returns></returns>
        public ETaxFkStatuseEntity DZFK_SEL()
        {
            // Reads flag, msg and filename from the dzzssb query endpoint in the same way as
            // TSFK_SEL. A missing field again ends in the catch with 600.
            ETaxFkStatuseEntity resultEntity = new ETaxFkStatuseEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                // No filter is sent besides the varying rnd value, so the reply depends on the
                // session alone.
                string url = Host + "dzzssb/queryDzzssbfkxx.do?rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();

                        JObject content = JObject.Parse(jObject["rltContent"].ToString());
                        resultEntity.fk_flag = content["flag"].ToString();
                        resultEntity.fk_msg = content["msg"].ToString();
                        resultEntity.filename = content["filename"].ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "400";
                        resultEntity.MSG = jObject["rltMsg"].ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;

            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "单证反馈申请状态查询");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }
        /// <summary>
        /// 单证反馈申请下载
        /// </summary>
        /// <returns></returns>
        public ETaxFkResultEntity DZFK_DOWN()
        {
            // Follows TSFK_DOWN with the Dzzssbfkdownload handler. The bytes go into fileContent,
            // html text is treated as 600, and the method has a single return after the try.
            ETaxFkResultEntity resultEntity = new ETaxFkResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                string url = Host + "upload/download.do?fileid=undefined&clazz=Dzzssbfkdownload&method=DownloadDzzssbfkxx";
                Uri uri = new Uri(url);
                Dictionary<string, string> dic_headers = new Dictionary<string, string>();
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "text/html", dic_headers, cookie);
                // The bytes from GetResponseStringStream are decoded only for the html test;
                // fileContent keeps them as received.
                byte[] outPut = HttpHelper.GetResponseStringStream(response, Encoding.UTF8);
                string outputResult = Encoding.UTF8.GetString(outPut);
                //check response
                if (outputResult.ToLower().Contains("html"))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                resultEntity.fileContent = outPut;
                resultEntity.CODE = "200";
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "退税依职权反馈数据下载");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
            }
            return resultEntity;
        }

        /// <summary>
        /// 认证发票反馈申请
        /// </summary>
        /// <returns></returns>
        public ETaxResultEntity RZFP_UP(string sbYmQ, string sbYmZ)
        {
            // Sends sbYmQ and sbYmZ as query values in one GET. rltCode 200 gives 200 with the
            // success message, any other code gives 0, and an unparseable body gives 600 and
            // clears the cookies.
            ETaxResultEntity resultEntity = new ETaxResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }
                // Both values are inserted unescaped, in the order sbYmQ then sbYmZ.
                string url = Host + "rzfp/updateRzfpDownload.do?sbYmQ=" + sbYmQ + "&sbYmZ=" + sbYmZ + "&rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                    }
                    else
                    {
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "认证发票反馈下载申请");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }

        }

        /// <summary>
        /// 反馈申请查询
        /// </summary>
        /// <returns></returns>
        public ETaxFpSelListResultEntity RZFP_SEL()
        {
            // On success the whole rltContent object is deserialized into one
            // ETaxFpSelResultEntity stored in FpSel. A failing rltCode gives 0 rather than 400,
            // and rltMsg is not read.
            ETaxFpSelListResultEntity resultEntity = new ETaxFpSelListResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = Host + "rzfp/queryRzfpDownload.do?rnd=" + YcsbCommonFunction.GetRandomStr();
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);
                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                string result = HttpHelper.GetResponseString(response, Encoding.UTF8);
                try
                {
                    JObject jObject = JObject.Parse(result);
                    if ("200".Equals(jObject["rltCode"].ToString()))
                    {
                        resultEntity.CODE = "200";
                        resultEntity.MSG = ResultCodeEnum.操作成功.ToString();

                        JObject content = JObject.Parse(jObject["rltContent"].ToString());
                        // content.ToString() re-serializes the parsed object so JsonConvert can
                        // map it onto the entity; JSON members without a matching property are
                        // skipped.
                        ETaxFpSelResultEntity fpSel = JsonConvert.DeserializeObject<ETaxFpSelResultEntity>(content.ToString());
                        resultEntity.FpSel = fpSel;
                    }
                    else
                    {
                        // FpSel stays unset when the code is not 200.
                        resultEntity.CODE = "0";
                        resultEntity.MSG = ResultCodeEnum.失败.ToString();
                    }
                }
                catch (Exception)
                {
                    //json解析错误
                    YcsbCommonFunction.WriteExceptionLog(new Exception(result), "转json");
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "认证发票反馈查询");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 反馈申请下载
        /// </summary>
        /// <returns></returns>
        public ETaxFkResultEntity RZFP_DOWN()
        {
            // Works like TSYS_DOWN but with the fixed RzfpDownload handler and fileid=undefined.
            // Success sets MSG as well as CODE and fileContent.
            ETaxFkResultEntity resultEntity = new ETaxFkResultEntity();
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    resultEntity.CODE = "700";
                    resultEntity.MSG = ResultCodeEnum.跳过登录.ToString();
                    return resultEntity;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    return resultEntity;
                }

                string url = Host + "upload/download.do?fileid=undefined&clazz=RzfpDownload&method=downloadRzfpDownload";
                Uri uri = new Uri(url);
                CookieContainer cookie = new CookieContainer();//连接容器
                cookie.SetCookies(uri, cookieHeader);

                HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "multipart/form-data", null, cookie);
                Stream responseStream = HttpHelper.GetResponseStream(response);
                byte[] outPut = HttpHelper.StreamToBytes(responseStream);
                // The same UTF-8 decode and html test as the other downloads decide between the
                // file and a lost session.
                string outputResult = Encoding.UTF8.GetString(outPut);
                //check response
                if (outputResult.ToLower().Contains("html"))
                {
                    resultEntity.CODE = "600";
                    resultEntity.MSG = ResultCodeEnum.登录失败.ToString();
                    if (onRemoveCookieDic != null)
                    {
                        onRemoveCookieDic(cookieKeys);
                    }
                    return resultEntity;
                }
                resultEntity.CODE = "200";
                resultEntity.MSG = ResultCodeEnum.操作成功.ToString();
                resultEntity.fileContent = outPut;
                return resultEntity;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "认证发票反馈下载");
                resultEntity.CODE = "0";
                resultEntity.MSG = ResultCodeEnum.失败.ToString();
                return resultEntity;
            }
        }

        /// <summary>
        /// 发票信息明细
        /// </summary>
        /// <param name="zyfp"></param>
        /// <param name="beginKprq"></param>
        /// <param name="endKprq"></param>
        /// <returns></returns>
        public ETaxFpListResultEntity FP_Exist_Query(string zyfp, string beginKprq, string endKprq)
        {
            // Pages through the queryFpxxList endpoint with the same rule as YSB_LIST, filtering
            // by zyfp sent as fpno and by beginKprq and endKprq. Every page's rows go into fpList,
            // which the initializer creates so AddRange works on the first page. A failing rltCode
            // gives 0 here rather than 400, and the loop still ends through rowCount = -1.
            ETaxFpListResultEntity result = new ETaxFpListResultEntity() { fpList = new List<ETaxFpResultEntity>() };
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    result.CODE = "700";
                    result.MSG = ResultCodeEnum.跳过登录.ToString();
                    return result;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    result.CODE = "600";
                    result.MSG = ResultCodeEnum.登录失败.ToString();
                    return result;
                }

                int page = 1;
                int rowCount = 1;
                while (rowCount >= (YcsbCommonInfo.ETaxPageSize * (page - 1)))
                {
                    // fpflag is always sent as the literal text undefined, and the filter values
                    // are inserted unescaped.
                    string url = Host + "wbsj/queryFpxxList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&fpno=" + zyfp + "&beginKprq=" + beginKprq + "&endKprq=" + endKprq + "&fpflag=undefined";
                    Uri uri = new Uri(url);
                    CookieContainer cookie = new CookieContainer();//连接容器
                    cookie.SetCookies(uri, cookieHeader);

                    HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                    string res = HttpHelper.GetResponseString(response, Encoding.UTF8);
                    try
                    {
                        JObject jObject = JObject.Parse(res);
                        if ("200".Equals(jObject["rltCode"].ToString()))
                        {
                            result.CODE = "200";
                            result.MSG = ResultCodeEnum.操作成功.ToString();

                            JObject content = JObject.Parse(jObject["rltContent"].ToString());
                            // As in the other paged queries, the total from each reply drives the
                            // loop test. For a total of 45 with a page size of 20, pages 1, 2 and
                            // 3 are requested.
                            rowCount = Convert.ToInt32(content["resultCount"].ToString());
                            page++;
                            List<ETaxFpResultEntity> fp = JsonConvert.DeserializeObject<List<ETaxFpResultEntity>>(content["result"].ToString());
                            result.fpList.AddRange(fp);
                        }
                        else
                        {
                            // -1 fails the next loop test; rows from earlier pages stay in fpList
                            // while CODE becomes 0.
                            rowCount = -1;
                            result.CODE = "0";
                            result.MSG = ResultCodeEnum.失败.ToString();
                        }

                    }
                    catch (Exception ex)
                    {
                        //json解析错误
                        YcsbCommonFunction.WriteExceptionLog(ex, "发票信息数据列表");
                        YcsbCommonFunction.WriteExceptionLog(new Exception(res), "转json");
                        // An unreadable page ends the query with 600 and clears the session
                        // cookies, even if earlier pages succeeded.
                        result.CODE = "600";
                        result.MSG = ResultCodeEnum.登录失败.ToString();
                        if (onRemoveCookieDic != null)
                        {
                            onRemoveCookieDic(cookieKeys);
                        }
                        return result;
                    }

                }
                return result;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "发票信息数据列表");
                result.CODE = "0";
                result.MSG = ResultCodeEnum.失败.ToString();
                return result;
            }
        }

        /// <summary>
        /// 报关单信息明细
        /// </summary>
        /// <param name="bgdNo"></param>
        /// <param name="ljBeginDate"></param>
        /// <param name="ljEndDate"></param>
        /// <param name="sbzt"></param>
        /// <returns></returns>
        public ETaxBgdListResultEntity BGD_Exist_Query(string bgdNo, string ljBeginDate, string ljEndDate, string sbzt)
        {
            // Uses the same paging as FP_Exist_Query against the queryBgdxxList endpoint,
            // filtering by bgdNo, ljBeginDate, ljEndDate and sbzt. Rows go into bgdList, and a
            // failing rltCode gives 0.
            ETaxBgdListResultEntity result = new ETaxBgdListResultEntity() { bgdList = new List<ETaxBgdResultEntity>() };
            try
            {
                List<string> cookieKeys = GetCookieKeys(ETaxCookieTypeEnum.DEFAULT);
                object[] cookieObj = GetCookieHeader(cookieKeys);
                string cookieHeader = cookieObj[0].ToString();
                //安全验证
                if (bool.Parse(cookieObj[1].ToString()))
                {
                    result.CODE = "700";
                    result.MSG = ResultCodeEnum.跳过登录.ToString();
                    return result;
                }

                if (string.IsNullOrEmpty(cookieHeader))
                {
                    result.CODE = "600";
                    result.MSG = ResultCodeEnum.登录失败.ToString();
                    return result;
                }

                int page = 1;
                int rowCount = 1;
                while (rowCount >= (YcsbCommonInfo.ETaxPageSize * (page - 1)))
                {
                    // All four filter values are inserted unescaped in the order bgdNo,
                    // ljBeginDate, ljEndDate, sbzt.
                    string url = Host + "wbsj/queryBgdxxList.do?rnd=" + YcsbCommonFunction.GetRandomStr() + "&&page=" + page + "&pageSize=" + YcsbCommonInfo.ETaxPageSize + "&bgdNo=" + bgdNo + "&ljBeginDate=" + ljBeginDate + "&ljEndDate=" + ljEndDate + "&sbzt=" + sbzt;
                    Uri uri = new Uri(url);
                    CookieContainer cookie = new CookieContainer();//连接容器
                    cookie.SetCookies(uri, cookieHeader);

                    HttpWebResponse response = HttpHelper.CreateGetHttpResponse(url, 30000, null, null, "application/json", null, cookie);
                    string res = HttpHelper.GetResponseString(response, Encoding.UTF8);
                    try
                    {
                        JObject jObject = JObject.Parse(res);
                        if ("200".Equals(jObject["rltCode"].ToString()))
                        {
                            result.CODE = "200";
                            result.MSG = ResultCodeEnum.操作成功.ToString();

                            JObject content = JObject.Parse(jObject["rltContent"].ToString());
                            // resultCount is the total across pages; it replaces the starting
                            // value 1 after the first reply.
                            rowCount = Convert.ToInt32(content["resultCount"].ToString());
                            page++;
                            List<ETaxBgdResultEntity> bgd = JsonConvert.DeserializeObject<List<ETaxBgdResultEntity>>(content["result"].ToString());
                            result.bgdList.AddRange(bgd);
                        }
                        else
                        {
                            // rowCount = -1 fails the while test on the next check, so no further
                            // page is requested.
                            rowCount = -1;
                            result.CODE = "0";
                            result.MSG = ResultCodeEnum.失败.ToString();
                        }

                    }
                    catch (Exception ex)
                    {
                        //json解析错误
                        YcsbCommonFunction.WriteExceptionLog(ex, "报关单信息数据列表");
                        YcsbCommonFunction.WriteExceptionLog(new Exception(res), "转json");
                        // Rows gathered before the unreadable page remain in bgdList when this 600
                        // result is returned.
                        result.CODE = "600";
                        result.MSG = ResultCodeEnum.登录失败.ToString();
                        if (onRemoveCookieDic != null)
                        {
                            onRemoveCookieDic(cookieKeys);
                        }
                        return result;
                    }

                }
                return result;
            }
            catch (Exception ex)
            {
                YcsbCommonFunction.WriteExceptionLog(ex, "报关单信息数据列表");
                result.CODE = "0";
                result.MSG = ResultCodeEnum.失败.ToString();
                return result;
            }
        }
    }
}

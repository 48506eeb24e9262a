/*
 * Runs one refund round trip from the command line: upload the file as a TSYSB pre-declaration,
 * find its entry in this month's list, read that entry, download its feedback, make it formal,
 * then list today's formal declarations, printing each CODE and MSG. The two handlers work on the
 * cookie dictionary built here from the session id, putting the session back on request and
 * dropping whatever keys they are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TALVILIO.OnlineDeclare;
using TALVILIO.OnlineDeclare.Entities.ETAX;

// 示例：dotnet run --project example -- <host ending in /> <session id> <file>
string host = args[0];
string sessionId = args[1];
string filePath = args[2];
string fileName = Path.GetFileName(filePath);

Dictionary<string, string> cookieDic = new Dictionary<string, string> { { "YCSBSSIONID", sessionId } };
ETaxYcInterface eTax = new ETaxYcInterface(host, cookieDic);
eTax.onGetLoginCookieDic += () =>
{
    // The session goes back in first because onRemoveCookieDic may have deleted it from this same
    // dictionary before login cookies are asked for.
    cookieDic["YCSBSSIONID"] = sessionId;
    return new Dictionary<bool, Dictionary<string, string>> { { false, cookieDic } };
};
eTax.onRemoveCookieDic += keys => keys.ForEach(key => cookieDic.Remove(key));

ETaxResultEntity up = eTax.TSYS_UP(fileName, filePath, ETaxYwlx.TSYSB);
Console.WriteLine("TSYS_UP: " + up.CODE + " " + up.MSG);

ETaxYsbListResultEntity ysbList = eTax.YSB_LIST(DateTime.Now.ToString("yyyyMM"), ETaxYwlx.TSYSB);
Console.WriteLine("YSB_LIST: " + ysbList.CODE + " " + ysbList.MSG);
ysbList.ysbList.ForEach(x => Console.WriteLine("  " + x.sbId + " " + x.fkId + " " + x.fileName + " " + x.sbzt));
// If no entry has the uploaded name, an empty entity is used, so the later calls get null ids.
ETaxYsbResultEntity ysb = ysbList.ysbList.LastOrDefault(x => x.fileName == fileName) ?? new ETaxYsbResultEntity();

ETaxSbResultEntity sel = eTax.TSYS_SEL(ysb.sbId, ETaxYwlx.TSYSB);
Console.WriteLine("TSYS_SEL: " + sel.CODE + " " + sel.MSG + " " + sel.sbId + " " + sel.fileName + " " + sel.sbzt);

ETaxFkResultEntity down = eTax.TSYS_DOWN(ysb.fkId, ETaxYwlx.TSYSB);
Console.WriteLine("TSYS_DOWN: " + down.CODE + " " + down.MSG);
if (down.fileContent != null)
{
    Console.WriteLine(System.Text.Encoding.UTF8.GetString(down.fileContent));
}

ETaxResultEntity zssb = eTax.TSZSSB_UP(ysb.fkId, ysb.sbId, ETaxYwlx.TSZSSB);
Console.WriteLine("TSZSSB_UP: " + zssb.CODE + " " + zssb.MSG);

string today = DateTime.Now.ToString("yyyy-MM-dd");
ETaxZSSBListResultEntity zssbList = eTax.ZSSB_LIST(today, today, ETaxYwlx.TSZSSB);
Console.WriteLine("ZSSB_LIST: " + zssbList.CODE + " " + zssbList.MSG);
zssbList.ysbList.ForEach(x => Console.WriteLine("  " + x.sbId + " " + x.fileName + " " + x.sbrq));

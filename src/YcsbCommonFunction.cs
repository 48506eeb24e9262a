/*
 * Two static helpers. One makes a 32-character hex string from a new GUID. The other appends
 * exception entries to a daily log file in ETaxLog under the application base and swallows any
 * error while doing so.
 */
using System;
using System.IO;

namespace TALVILIO.OnlineDeclare
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public class YcsbCommonFunction
    {
        /// <summary>
        /// 获取随机字符串，用于rnd参数防止缓存
        /// </summary>
        /// <returns></returns>
        public static string GetRandomStr()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 写异常日志到程序目录下的ETaxLog文件夹，写日志失败时不抛出异常
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="title"></param>
        public static void WriteExceptionLog(Exception ex, string title)
        {
            try
            {
                string logPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "ETaxLog");
                Directory.CreateDirectory(logPath);
                // One file per day, named yyyyMMdd.log; each entry is a timestamp, the title, and
                // the exception's ToString text.
                string logFile = Path.Combine(logPath, DateTime.Now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + Environment.NewLine + ex + Environment.NewLine);
            }
            catch (Exception)
            {
                //日志写入失败不影响调用
            }
        }
    }
}

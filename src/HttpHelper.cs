/*
 * Wraps HttpWebRequest for the two request shapes the client sends. One is a GET with an optional
 * user agent, referer and extra headers. The other is a multipart/form-data POST that carries the
 * form fields and then one file. Both attach the caller's CookieContainer, so cookies the server
 * sets land in it and go with later requests that reuse it. GetResponse throws a WebException for
 * error statuses and timeouts, so failures reach callers as exceptions. The reader methods turn a
 * response into a string, a stream or bytes; since a body can be read only once, use one reader
 * per response.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace TALVILIO.OnlineDeclare
{
    /// <summary>
    /// Http请求帮助类
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// 创建GET方式的HTTP请求
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="timeout">超时毫秒数</param>
        /// <param name="userAgent">浏览器标识，为空不设置</param>
        /// <param name="referer">来源地址，为空不设置</param>
        /// <param name="contentType">内容类型</param>
        /// <param name="headers">请求头，可为空</param>
        /// <param name="cookies">Cookie容器</param>
        /// <returns></returns>
        public static HttpWebResponse CreateGetHttpResponse(string url, int timeout, string userAgent, string referer, string contentType, Dictionary<string, string> headers, CookieContainer cookies)
        {
            // The cast holds for http and https URLs; for other schemes, WebRequest.Create returns
            // another request type and the cast throws InvalidCastException.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = timeout;
            request.ContentType = contentType;
            if (!string.IsNullOrEmpty(userAgent))
            {
                request.UserAgent = userAgent;
            }
            if (!string.IsNullOrEmpty(referer))
            {
                request.Referer = referer;
            }
            // Null headers means no extra headers; each entry sets that header, and a repeated key
            // overwrites the earlier value.
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            // Cookies in the response are stored in this container, and that is how one session
            // carries across calls that share it.
            request.CookieContainer = cookies;
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// 创建POST方式的HTTP请求，以multipart/form-data上传表单字段和文件
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="timeout">超时毫秒数</param>
        /// <param name="filePath">上传文件路径</param>
        /// <param name="parameters">表单字段</param>
        /// <param name="cookies">Cookie容器</param>
        /// <returns></returns>
        public static HttpWebResponse CreatePostHttpResponse(string url, int timeout, string filePath, NameValueCollection parameters, CookieContainer cookies)
        {
            // The tick count in hex changes from call to call, so each request gets a new boundary
            // such as "----" followed by about fifteen hex digits.
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = timeout;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.CookieContainer = cookies;
            using (Stream requestStream = request.GetRequestStream())
            {
                StringBuilder form = new StringBuilder();
                // Parameters must not be null. Each field becomes its own part: boundary line,
                // Content-Disposition header, blank line, value, CRLF.
                foreach (string key in parameters.AllKeys)
                {
                    form.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" + parameters[key] + "\r\n");
                }
                // The file part is written last, and it is always named "file"; only its headers
                // are written here, so the raw bytes can follow directly.
                form.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(filePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                byte[] formBytes = Encoding.UTF8.GetBytes(form.ToString());
                requestStream.Write(formBytes, 0, formBytes.Length);
                // The whole file is read into memory after the request stream is open, so a
                // missing file throws at this point, after the form headers have been written.
                byte[] fileBytes = File.ReadAllBytes(filePath);
                requestStream.Write(fileBytes, 0, fileBytes.Length);
                // The leading CRLF ends the file content, and the trailing "--" marks the closing
                // boundary.
                byte[] endBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                requestStream.Write(endBytes, 0, endBytes.Length);
            }
            // The response is requested only after the using block has closed the request stream,
            // which completes the body.
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// 读取响应内容为字符串
        /// </summary>
        /// <param name="response"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string GetResponseString(HttpWebResponse response, Encoding encoding)
        {
            // The text is decoded with the caller's encoding, whatever charset the response
            // declares. Disposing the reader also closes the response stream.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 获取响应流
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Stream GetResponseStream(HttpWebResponse response)
        {
            // The caller owns the returned stream and must close it.
            return response.GetResponseStream();
        }

        /// <summary>
        /// 读取流的全部字节
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static byte[] StreamToBytes(Stream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Copies from the stream's current position to its end, then closes it, so the
                // source cannot be read again.
                stream.CopyTo(memoryStream);
                stream.Close();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// 按编码读取响应内容，返回其字节
        /// </summary>
        /// <param name="response"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static byte[] GetResponseStringStream(HttpWebResponse response, Encoding encoding)
        {
            // Decodes and then re-encodes, so the result equals the received bytes only where they
            // were valid text in this encoding; use StreamToBytes for binary content.
            return encoding.GetBytes(GetResponseString(response, encoding));
        }
    }
}

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 反馈文件下载结果
    /// </summary>
    public class ETaxFkResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] fileContent { get; set; }
    }
}

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 认证发票反馈申请状态
    /// </summary>
    public class ETaxFpSelResultEntity
    {
        /// <summary>
        /// 反馈标志
        /// </summary>
        public string flag { get; set; }

        /// <summary>
        /// 反馈消息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 反馈文件名
        /// </summary>
        public string filename { get; set; }
    }
}

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 反馈申请状态
    /// </summary>
    public class ETaxFkStatuseEntity : ETaxResultEntity
    {
        /// <summary>
        /// 反馈标志
        /// </summary>
        public string fk_flag { get; set; }

        /// <summary>
        /// 反馈消息
        /// </summary>
        public string fk_msg { get; set; }

        /// <summary>
        /// 反馈文件名
        /// </summary>
        public string filename { get; set; }
    }
}

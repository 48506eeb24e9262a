namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 发票信息
    /// </summary>
    public class ETaxFpResultEntity
    {
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fpno { get; set; }

        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }
    }
}

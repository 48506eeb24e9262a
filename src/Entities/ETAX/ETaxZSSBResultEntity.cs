namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 正式申报数据
    /// </summary>
    public class ETaxZSSBResultEntity
    {
        /// <summary>
        /// 申报ID
        /// </summary>
        public string sbId { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 申报日期
        /// </summary>
        public string sbrq { get; set; }
    }
}

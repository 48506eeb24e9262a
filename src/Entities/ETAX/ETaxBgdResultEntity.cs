namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 报关单信息
    /// </summary>
    public class ETaxBgdResultEntity
    {
        /// <summary>
        /// 报关单号
        /// </summary>
        public string bgdNo { get; set; }

        /// <summary>
        /// 离境日期
        /// </summary>
        public string ljrq { get; set; }

        /// <summary>
        /// 申报状态
        /// </summary>
        public string sbzt { get; set; }
    }
}

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 预申报记录
    /// </summary>
    public class ETaxSbResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 申报ID
        /// </summary>
        public string sbId { get; set; }

        /// <summary>
        /// 反馈ID
        /// </summary>
        public string fkId { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 申报状态
        /// </summary>
        public string sbzt { get; set; }
    }
}

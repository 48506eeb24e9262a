namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 认证发票反馈申请查询结果
    /// </summary>
    public class ETaxFpSelListResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 反馈申请状态
        /// </summary>
        public ETaxFpSelResultEntity FpSel { get; set; }
    }
}

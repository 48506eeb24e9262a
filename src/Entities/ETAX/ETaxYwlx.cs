namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 业务类型
    /// </summary>
    public enum ETaxYwlx
    {
        /// <summary>
        /// 一般退税预申报
        /// </summary>
        TSYSB,
        /// <summary>
        /// 委执法退税预申报
        /// </summary>
        WZFYSB,
        /// <summary>
        /// 单证预申报
        /// </summary>
        DZYSB,
        /// <summary>
        /// 其他正式申报
        /// </summary>
        QTZSSB,
        /// <summary>
        /// 一般退税正式申报
        /// </summary>
        TSZSSB,
        /// <summary>
        /// 单证正式申报
        /// </summary>
        DZZSSB,
        /// <summary>
        /// 委执法退税正式申报
        /// </summary>
        WZFZSSB
    }
}

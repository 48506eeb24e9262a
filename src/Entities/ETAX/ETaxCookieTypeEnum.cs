namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// Cookie类型
    /// </summary>
    public enum ETaxCookieTypeEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT,
        /// <summary>
        /// 预申报数据列表
        /// </summary>
        YSB_LIST
    }
}

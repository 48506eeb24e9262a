namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 单证类型，名称作为单证反馈申请的code发送
    /// </summary>
    public enum ETaxYcsbDzType
    {
        /// <summary>
        /// 代理出口货物证明
        /// </summary>
        DLCKZM
    }
}

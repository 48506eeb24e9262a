namespace TALVILIO.OnlineDeclare.Entities
{
    /// <summary>
    /// 返回结果枚举，名称作为MSG返回
    /// </summary>
    public enum ResultCodeEnum
    {
        /// <summary>
        /// 跳过登录
        /// </summary>
        跳过登录,
        /// <summary>
        /// 登录失败
        /// </summary>
        登录失败,
        /// <summary>
        /// 操作成功
        /// </summary>
        操作成功,
        /// <summary>
        /// 失败
        /// </summary>
        失败
    }
}

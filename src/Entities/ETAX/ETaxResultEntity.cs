namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 返回结果
    /// </summary>
    public class ETaxResultEntity
    {
        /// <summary>
        /// 结果代码：200成功，400服务端消息，600登录失败，700跳过登录，0失败
        /// </summary>
        public string CODE { get; set; }

        /// <summary>
        /// 结果消息
        /// </summary>
        public string MSG { get; set; }
    }
}

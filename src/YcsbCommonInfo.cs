namespace TALVILIO.OnlineDeclare
{
    /// <summary>
    /// 公共信息
    /// </summary>
    public class YcsbCommonInfo
    {
        /// <summary>
        /// 列表查询每页条数
        /// </summary>
        public static int ETaxPageSize = 20;
    }
}

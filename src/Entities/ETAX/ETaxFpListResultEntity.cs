using System.Collections.Generic;

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 发票信息列表
    /// </summary>
    public class ETaxFpListResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 发票信息
        /// </summary>
        public List<ETaxFpResultEntity> fpList { get; set; }
    }
}

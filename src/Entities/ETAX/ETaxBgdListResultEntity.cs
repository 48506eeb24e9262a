using System.Collections.Generic;

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 报关单信息列表
    /// </summary>
    public class ETaxBgdListResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 报关单信息
        /// </summary>
        public List<ETaxBgdResultEntity> bgdList { get; set; }
    }
}

using System.Collections.Generic;

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 正式申报数据列表
    /// </summary>
    public class ETaxZSSBListResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 正式申报数据
        /// </summary>
        public List<ETaxZSSBResultEntity> ysbList { get; set; }
    }
}

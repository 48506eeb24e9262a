using System.Collections.Generic;

namespace TALVILIO.OnlineDeclare.Entities.ETAX
{
    /// <summary>
    /// 预申报数据列表
    /// </summary>
    public class ETaxYsbListResultEntity : ETaxResultEntity
    {
        /// <summary>
        /// 预申报数据
        /// </summary>
        public List<ETaxYsbResultEntity> ysbList { get; set; }
    }
}

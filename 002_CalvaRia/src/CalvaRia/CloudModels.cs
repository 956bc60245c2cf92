/*
 * Cloud-side record tying a Job_No to a lane number, fhtbh and zcwbh, with is_qr as a text status
 * code and zt as a nullable int progress code. Like every BaseModel, it takes bendian from
 * GlobalSetting when constructed.
 */
namespace CalvaRia
{
    public class zzsk_wms_jhlzh : Model.BaseModel
    {
        public string Job_No { get; set; }
        /// <summary>
        /// 拣货巷道号 一个单据可能大于1
        /// </summary>
        public string lzh { get; set; }
        /// <summary>
        /// 分货贴标号
        /// </summary>
        public string fhtbh { get; set; }
        public string zcwbh { get; set; }
        /// <summary>
        /// 0 未确认 1已分配给customer 
        ///2，已灭灯
        ///3，量完外部码上报云平台成功
        ///4，上报失败，清空贴标后，看下是否可以重新上报：量完外部码，上报云平台
        /// </summary>
        public string is_qr { get; set; }
        public string createtime { get; set; }
        /// <summary>
        /// 0等待，1上传中，2成功
        /// </summary>
        public int? zt { get; set; }
    }
    /// <summary>
    /// Adds no members, so it has exactly the shape of zzsk_wms_jhlzh.
    /// </summary>
    public class JianHuoLanZiHao : zzsk_wms_jhlzh
    {
    }
}

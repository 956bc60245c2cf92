/*
 * Supplies the key/value choices for label type, task type, colour and blink setting, plus small
 * view models for jobs and their details. GetLempType and GetLempColor branch on GlobalSetting.cj,
 * so the same key can mean different things for different vendors, and cj must be set before
 * calling them. The task-type and blink lists are fixed. Each call builds a new list from a new
 * Dictionary, so callers may change it freely.
 */
using System.Collections.Generic;
using System.Linq;
using CalvaRia.Bel;
namespace CalvaRia.Model
{
    /// <summary>
    /// 标签类型
    /// </summary>
    public class LempTypeList
    {
        /// <summary>
        /// 三次站台的标签集合
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<int, string>> GetLempType()
        {
            // Dictionary.Add throws on a repeated key, so every key within a branch must stay
            // unique.
            Dictionary<int, string> dicType = new Dictionary<int, string>();

            // Keys 8 and 9 belong only to FenveDex, so the ShangShang list jumps from 7 to 10; key
            // 0 here is the AT506-2W-24 two-window label.
            if (GlobalSetting.cj == EBqCj.ShangShang)
            {
                dicType.Add(0, "二窗标签/AT506-2W-24");
                dicType.Add(1, "12位订单显示器");
                dicType.Add(2, "扫描枪转接器");
                dicType.Add(3, "巷道灯-灯塔型");
                dicType.Add(4, "一窗标/AT705/AT505/AT703");
                dicType.Add(5, "三窗标签");
                dicType.Add(6, "3位一窗标签");
                dicType.Add(7, "巷道灯-AT812-D07");
                dicType.Add(10, "AT70P-汉显");
                dicType.Add(11, "状态灯/AT50N/AT70N");
                dicType.Add(12, "二窗标签/AT506-2W-33");
            }
            else if (GlobalSetting.cj == EBqCj.FenveDex)
            {
               dicType.Add(8, "瀚示汉显标签");
               dicType.Add(9, "瀚示廊灯");
            }
            else if (GlobalSetting.cj == EBqCj.HzHaoFang)
            {
                // HzHaoFang reuses keys 2, 3 and 4 with shorter names, added out of numeric order.
                dicType.Add(2, "扫描枪转接器");
                dicType.Add(4, "一窗标签");
                dicType.Add(3, "巷道灯");
            }
            else if (GlobalSetting.cj == EBqCj.SzRyb)
            {
                // SzRyb and CALRILIN each offer only key 4, the one-window label.
                dicType.Add(4, "一窗标签");
            }
            else if (GlobalSetting.cj == EBqCj.CALRILIN)
            {
                dicType.Add(4, "一窗标签");
            }
            // A cj value outside the five branches yields an empty list, not an error.
            return dicType.ToList();
        }
        /// <summary>
        /// 标签电子货位任务类型
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<int, string>> GetTaskType()
        {
            // These keys are the same for every vendor: 0 through 7, where 0 means not set.
            Dictionary<int, string> dicType = new Dictionary<int, string>();
            dicType.Add(0, "未设置");
            dicType.Add(1, "拣货任务");
            dicType.Add(2, "巷道灯任务");
            dicType.Add(3, "显示订单任务");
            dicType.Add(4, "扫描器");
            dicType.Add(5, "索取任务的RFID标签");
            dicType.Add(6, "复核台标签");
            dicType.Add(7, "复核台光栅-待定");
            return dicType.ToList();
        }
        /// <summary>
        /// 灯颜色
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<int, string>> GetLempColor()
        {
            Dictionary<int, string> dicColor = new Dictionary<int, string>();
            // SzRyb colours run from 1 to 7, while every other vendor uses 0 to 2. So key 1 is
            // green for most vendors but red for SzRyb, and key 0 does not exist for SzRyb.
            if (GlobalSetting.cj == EBqCj.SzRyb)
            {
                dicColor.Add(1, "红色");
                dicColor.Add(2, "绿色");
                dicColor.Add(3, "蓝色");
                dicColor.Add(4, "黄色");
                dicColor.Add(5, "粉色");
                dicColor.Add(6, "青色");
                dicColor.Add(7, "白色");
            }
            else
            {
                dicColor.Add(0, "红色");
                dicColor.Add(1, "绿色");
                dicColor.Add(2, "黄色");
            }
            return dicColor.ToList();
        }
        /// <summary>
        /// 闪烁频率
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<int, string>> GetLempShine()
        {
            // Positive keys are periods in milliseconds and 0 means steady. The three negative
            // keys choose display modes, not durations.
            Dictionary<int, string> dicShine = new Dictionary<int, string>();
            dicShine.Add(0, "常亮");
            dicShine.Add(100, "按100ms闪烁一次");
            dicShine.Add(200, "按200ms闪烁一次");
            dicShine.Add(300, "按300ms闪烁一次");
            dicShine.Add(500, "按500ms闪烁一次");
            dicShine.Add(-1, "按默认频率闪烁");
            dicShine.Add(-2, "关闭数字显示");
            dicShine.Add(-3, "关闭数字显示和LED灯");
            return dicShine.ToList();
        }
    }
    /// <summary>
    /// 按钮状态
    /// </summary>
    public class KeyStatus
    {
        /// <summary>
        /// Sets the key text and the enabled flag together; both stay settable afterwards.
        /// </summary>
        public KeyStatus(string key, bool status)
        {
            this.Key = key;
            this.Status = status;
        }
        /// <summary>
        /// 按钮包含的信息
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Status { get; set; }
    }
    /// <summary>
    /// 拣货任务分组
    /// </summary>
    public class FenZuTask: dzbq_hz
    {
        /// <summary>
        /// 任务明细数
        /// </summary>
        public int MxCount { get; set; }
        /// <summary>
        /// 拣货工作状态
        /// </summary>
        public EFzTState TaskState { get; set; }
        /// <summary>
        /// Each JobMx pairs a detail row with its electronic label row, so a task carries the
        /// labels to light alongside its lines. MxCount is stored separately and is not derived
        /// from Details here.
        /// </summary>
        public List<JobMx> Details { get; set; }

    }
    /// <summary>
    /// 拣货任务分组
    /// </summary>
    public class ShowTask : dzbq_hz
    {
        /// <summary>
        /// 已分配的分组
        /// </summary>
        public string FenZu { get; set; }
        /// <summary>
        /// 任务明细数
        /// </summary>
        public int MxCount { get; set; }
        /// <summary>
        /// 拣货工作状态
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// Set independently of MxCount and State; nothing here computes it.
        /// </summary>
        public int Percent { get; set; }
    }
    /// <summary>
    /// 显示任务行
    /// </summary>
    public class ShowTaskMx:dzbq_mx
    {
    }
    /// <summary>
    /// 拣货工作明细
    /// </summary>
    public class JobMx : JobShow
    {
        /// <summary>
        /// 电子货位标签
        /// </summary>
        public LempContectTable Lemp { get; set; }
    }
    /// <summary>
    /// 显示工作明细
    /// </summary>
    public class JobShow : dzbq_mx
    {
        /// <summary>
        /// 拣完没
        /// </summary>
        public bool State { get; set; }
    }
    /// <summary>
    /// 分拣任务
    /// </summary>
    public class DPSJob
    {
        /// <summary>
        /// 箱子状态 true 需要打印 false 可以打印
        /// </summary>
        public bool State { get; set; }
        /// <summary>
        /// 分播口已完成
        /// </summary>
        public List<DPSJobState> Jobs { get; set; }

    }
    /// <summary>
    /// 分拣任务
    /// </summary>
    public class DPSJobState
    {
        
        /// <summary>
        /// 分播口编号 WCS任务表的地点 云平台的Gsh字段
        /// </summary>
        public string FhtAddr { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }
    }
}

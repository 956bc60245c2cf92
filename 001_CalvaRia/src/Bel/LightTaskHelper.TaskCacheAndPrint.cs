/*
 * Loads pending label jobs from the dzbq_hz and dzbq_mx tables into an in-memory task list and a
 * local cache, and sends job, sorting-list and shelving labels to label printers. LoadTaskFromSql
 * turns a header row into a TaskDataModel only when it has detail rows and its first detail's jwh
 * maps to a group in lempList. When a header's details are missing, it writes a jkbs status back
 * to the database. Most print methods build a DataTable from SQL with escaped values concatenated
 * in, then send it twice: once to a printer named inside the data and once to a fixed printer
 * name. PrintMxBill instead lays out one text line per manufacturer and prints them all as one
 * image.
 */
using CalvaRia.Model;
using PTL_Core;
using PubDev;
using ElroLia;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {

        /// <summary>
        /// 上一放灯明细
        /// </summary>
        public dzbq_mx currentJob = null;

        /// <summary>
        /// 上一放灯主表
        /// </summary>
        public dzbq_hz beforJob = null;

        /// <summary>
        /// 缓存工作任务
        /// </summary>
        public List<TaskDataModel> taskHz = new List<TaskDataModel>();

        /// <summary>
        /// Drops the first cached task whose Job_No matches. When none matches, FirstOrDefault
        /// yields null and List.Remove(null) only returns false, so the cache is unchanged.
        /// </summary>
        public void TaskToBackMx(string job_no)
        {
            this.taskHz.Remove(this.taskHz.Where(d => d.Job_No == job_no).FirstOrDefault());
        }
        /// <summary>
        /// 从数据库读取数据到此缓存
        /// </summary>
        public void LoadTaskFromSql()
        {
            // Two helpers are used: sqlLemp for pending headers (jkbs 0) and sqlTask for headers
            // marked jkbs 9. Both are closed before the results are handed to LocalCahce.
            var sqlLemp = Dev_JPS.GetDBHelper();
            try
            {
                // All detail rows are read once and filtered in memory per job below, while at
                // most 200 pending headers are read per call.
                var bqmx = sqlLemp.SqlQueryable<BiaoQianHcMx>("select * from dzbq_mx ").ToList();
                var bqhz = sqlLemp.SqlQueryable<BiaoQianHcHz>("select * from dzbq_hz where jkbs = 0 limit 200").ToList();
                if (bqhz == null) bqhz = new List<BiaoQianHcHz>();

                List<dzbq_mx> dzmx = new List<dzbq_mx>();
                var sqlTask = Dev_JPS.GetDBHelper();

                var mxList = sqlTask.SqlQueryable<BiaoQianHcMx>(@"select * from dzbq_mx
                                where Job_No in (SELECT job_no FROM `dzbq_hz` WHERE `jkbs`= 9);").ToList();
                
                var hzList = sqlTask.SqlQueryable<BiaoQianHcHz>(@"SELECT *
                                    FROM `dzbq_hz`
                                    WHERE `jkbs`= 9;").ToList();


                // Inside these ForEach lambdas, return only moves on to the next header; it does
                // not leave LoadTaskFromSql.
                bqhz.ForEach(d =>
                {
                    // Headers already in taskHz are skipped, so calling this repeatedly does not
                    // queue the same job twice.
                    if (this.taskHz.All(s => s.Job_No != d.Job_No))
                    {
                        if (bqmx == null)
                        {
                            //缓存无相对应的明细信息
                            d.jkbs = 10;
                            sqlLemp.Updateable<BiaoQianHcHz>(d).ExecuteCommand();
                            this.SetJPSTips("缓存" + d.Job_No + "未找到对应的明细信息");
                            return;
                        }

                        var listMx = bqmx.Where(s => s.Job_No == d.Job_No).Select(s =>
                            new dzbq_mx()
                            {
                                shans = s.shans,
                                shl = s.shl,
                                sjshl = s.sjshl,
                                spid = s.spid,
                                dj_sn = s.dj_sn,
                                color = s.color,
                                djbh = s.djbh,
                                dw = s.dw,
                                ID = s.ID,
                                jhwctime = s.jhwctime,
                                jkbs = s.jkbs,
                                Job_No = s.Job_No,
                                jwh = s.jwh,
                                lzh = s.lzh,
                                PickupName = s.PickupName,
                                pihao = s.pihao,
                                spmch = s.spmch,
                                shengccj = s.shengccj,
                                Shpgg = s.Shpgg,
                                yxqz = s.yxqz
                            }).ToList();

                        // A pending header with no details is set to jkbs 10 in the database,
                        // which keeps it out of the jkbs = 0 query on later calls.
                        if (listMx == null || listMx.Count == 0)
                        {
                            d.jkbs = 10;
                            sqlLemp.Updateable<BiaoQianHcHz>(d).ExecuteCommand();
                            this.SetJPSTips("缓存" + d.Job_No + "未找到对应的明细信息");
                            return;
                        }

                        var first = listMx.First();


                        // The group is taken from the shelf position of the first detail only.
                        // lempList must be loaded before this runs; otherwise the resulting
                        // NullReferenceException lands in the catch below and stops the whole
                        // load.
                        var fenzu = this.lempList.FirstOrDefault(s => s.Jwh == first.jwh)?.FenZu;

                        // An unmapped shelf is only reported. The header keeps jkbs 0 in the
                        // database, so it is retried on every call.
                        if (fenzu == null)
                        {
                            this.SetJPSTips("架位号" + first.jwh + "未找到映射信息");
                            return;
                        }

                        // The cached task starts with jkbs 1, while its dzbqHz copy keeps the
                        // header's status as read from the database.
                        this.taskHz.Add(new TaskDataModel()
                        {
                            Job_No = d.Job_No,
                            ID = d.ID,
                            jkbs = 1,
                            Lzh = first.lzh,
                            Fenzu = fenzu,
                            dzbqHz = new dzbq_hz()
                            {
                                bgyrq = d.bgyrq,
                                fhtbh = d.fhtbh,
                                ID = d.ID,
                                jhwctime = d.jhwctime,
                                jkbs = d.jkbs,
                                Job_No = d.Job_No,
                                rwbs = d.rwbs,
                                tms = d.tms,
                                up_bj = d.up_bj
                            },
                            dzbqMx = listMx
                        });
                    }
                });


                // A jkbs 9 header is turned into a task only when it was not among the pending
                // headers and is not already cached.
                hzList.ForEach(d =>
                {
                    this.SetJPSTips("从任务表中读取到Job_no：" + d.Job_No + "开始逻辑处理");
                    // This status change is in memory only; the database is written only in the
                    // mismatch branch below, after the status is set back to 0.
                    d.jkbs = 1;


                    if (bqhz.All(s => s.Job_No != d.Job_No))
                    {
                        if (taskHz.All(s => s.Job_No != d.Job_No))
                        {
                            this.SetJPSTips("Job_no：" + d.Job_No + "加入任务池");
                            var localMx = mxList.Where(s => s.Job_No == d.Job_No).Select(s =>
                                new dzbq_mx()
                                {
                                    shans = s.shans,
                                    shl = s.shl,
                                    sjshl = s.sjshl,
                                    spid = s.spid,
                                    dj_sn = s.dj_sn,
                                    color = s.color,
                                    djbh = s.djbh,
                                    dw = s.dw,
                                    ID = s.ID,
                                    jhwctime = s.jhwctime,
                                    jkbs = 1,
                                    Job_No = s.Job_No,
                                    jwh = s.jwh,
                                    lzh = s.lzh,
                                    PickupName = s.PickupName,
                                    pihao = s.pihao,
                                    shengccj = s.shengccj,
                                    spmch = s.spmch,
                                    Shpgg = s.Shpgg,
                                    yxqz = s.yxqz
                                }).ToList();
                            // The number of details must equal the header's tms. For example, tms
                            // 5 with 4 details sends the header back to jkbs 0, so the next call
                            // reads it as a pending header instead.
                            if (localMx == null || localMx.Count == 0 || localMx.Count != d.tms)
                            {
                                //缓存无相对应的明细信息，以及明细的条码数量不足
                                d.jkbs = 0;
                                sqlTask.Updateable<BiaoQianHcHz>(d).ExecuteCommand();
                                this.SetJPSTips("任务" + d.Job_No + "未找到对应的明细信息");
                                return;
                            }


                            // Matching detail rows are flagged jkbs 1 in memory before mxList is
                            // handed to the cache.
                            mxList.Where(s => s.Job_No == d.Job_No).ToList().ForEach(k =>
                            {
                                k.jkbs = 1;

                                if (bqmx.All(s => s.Job_No != k.Job_No))
                                {
                                    mxList.Add(k);
                                }
                            });


                            var first = localMx.First();


                            var fenzu = this.lempList.FirstOrDefault(s => s.Jwh == first.jwh)?.FenZu;

                            if (fenzu == null)
                            {
                                this.SetJPSTips("架位号" + first.jwh + "未找到映射信息");
                                return;
                            }

                            // Here dzbqHz.jkbs is 1, because d.jkbs was set to 1 above.
                            this.taskHz.Add(new TaskDataModel()
                            {
                                Job_No = d.Job_No,
                                ID = d.ID,
                                jkbs = 1,
                                Lzh = first.lzh,
                                Fenzu = fenzu,
                                dzbqHz = new dzbq_hz()
                                {
                                    bgyrq = d.bgyrq,
                                    fhtbh = d.fhtbh,
                                    ID = d.ID,
                                    jhwctime = d.jhwctime,
                                    jkbs = d.jkbs,
                                    Job_No = d.Job_No,
                                    rwbs = d.rwbs,
                                    tms = d.tms,
                                    up_bj = d.up_bj
                                },
                                dzbqMx = localMx
                            });
                        }
                    }
                    // Every jkbs 9 header is appended to bqhz, including skipped and reset ones,
                    // so the header cache receives them with their in-memory status.
                    bqhz.Add(d);
                });

                sqlLemp.Close();
                sqlTask.Close();

                // LocalCahce is only called with non-empty lists.
                if (mxList.Count > 0)
                {
                    //开始执行缓存操作
                    LocalCahce.BiaoQianHcMx.AddCache(mxList);
                }
                if (bqhz.Count > 0)
                {
                    //开始执行缓存操作
                    LocalCahce.BiaoQianHcHz.AddCache(bqhz);
                }
                sqlLemp.Open();
                sqlLemp.Close();
                sqlLemp.Open();
            }
            catch (Exception ex)
            {
                // Any failure, such as a query error or a missing lempList, abandons the remaining
                // rows. Tasks already added to taskHz and database updates already made stay in
                // place, and nothing is cached.
                this.SetJPSTips("从数据库读取数据到缓存发生异常：" + ex.Message);
            }
        }

        /// <summary>
        ///  播种路由
        /// </summary>
        public List<LempContectTable> lempList;

        /// <summary>
        ///  货位路由
        /// </summary>
        public DataTable huoWeiList;

        /// <summary>
        ///  辅助路由
        /// </summary>
        public List<FZ> fuzuList;




        /// <summary>
        ///  拣货任务队列
        /// </summary>
        public Queue<List<dzbq_mx>> JHTask = new Queue<List<dzbq_mx>>();

        /// <summary>
        /// 播种任务队列
        /// </summary>
        public Queue<string> DPTask = new Queue<string>();


        /// <summary>
        /// 点播任务 任务池 一个框内的任务
        /// </summary>
        public Queue<DPSJob> DPStask = new Queue<DPSJob>();



        public string msg = "";

        public string kydwmsg = "";


        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a single-quoted MySQL
        /// literal; for example, O'Brien becomes O''Brien and a\b becomes a\\b. A null input
        /// returns null, which concatenates as an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }


        public bool JPSdprint(DataTable dt, string name, string toName = "默认打印架")
        {
            try
            {
                // The same table is printed twice: first to the printer named by the first row's
                // 打印机 column, then to toName. An empty table throws on Rows[0], and false tells
                // the caller that nothing was printed.
                LabelServer.GetInstance().Print(dt.Rows[0]["打印机"].ToString(), dt, name);
                LabelServer.GetInstance().Print(toName, dt, name);
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from either print call end up here. A failure on the second copy
                // therefore returns false even though the first copy was already sent.
                this.SetJPSTips("打印发生异常：" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 分拣清单打印
        /// </summary>
        public void JPSfjqddprint(string sql, string name, string toName = "默认打印架")
        {
            // The query runs outside the try block, so a database error reaches the caller. Only
            // printing errors are swallowed silently, including an empty result failing on
            // Rows[0].
            DataTable dt = SQLHelp.Select(sql);
            try
            {
                // Shy holds the target printer name; in the sorting-event query it is the 辅助通道
                // column.
                LabelServer.GetInstance().Print(dt.Rows[0]["Shy"].ToString(), dt, name);
                LabelServer.GetInstance().Print(toName, dt, name);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 分拣清单打印
        /// </summary>
        public void JPSfjqddprint(DataTable dt, string name, string toName = "默认打印架")
        {
            try
            {
                try
                {
                    // The summary names its printer (辅助通道) BOX.
                    LabelServer.GetInstance().Print(dt.Rows[0]["BOX"].ToString(), dt, name);
                    // If the first print throws, both the pause and the second copy are skipped.
                    System.Threading.Thread.Sleep(500);
                    LabelServer.GetInstance().Print(toName, dt, name);
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {

            }
        }


        private void LightTaskHelper_GetJPSSortingEvent(string obj)
        {
            // Only the business 健康城北 prints sorting lists; any other value just produces a tip.
            if (CurrentInfo.business == "健康城北")
            {
                // The summary query renames columns to the names the label layout reads (BOX for
                // the printer, 框号, 包裹号 and so on). It filters on 订单编号2 equal to obj, with obj
                // escaped into the quoted literal.
                var sql = @"SELECT `撤出_wms_jhlzh`.`拣货类型` as `类型`,`撤出_wms_jhlzh`.`辅助通道` as `BOX`,`撤出_wms_jhlzh`.`分组ID` as `框号`,`撤出_wms_jhlzh`.`LZH` as `包裹号`,`撤出_wms_jhlzh`.`OUTID` as `面单号`,last_insert_ID()+1 as `PICID`
                ,concat('样例仓库',SUBSTRING(NOW(),1,10)) as `语音1`,`撤出_wms_jhlzh`.`任务根序` as `语音2`,`撤出_wms_jhlzh`.`拣货类型`  as `语音3`,`撤出_wms_jhlzh`.`收货方名称` as `语音4`,`撤出_wms_jhlzh`.`行数` as `语音5` FROM `撤出_wms_jhlzh` where `撤出_wms_jhlzh`.`订单编号2` = '" + EscapeSqlValue(obj) + @"'";
                var dt = SQLHelp.Select(sql);
                // The detail list is printed first, to its 辅助通道 printer, and the summary table
                // second. Both use 默认打印架 as the label name and as the second printer.
                JPSfjqddprint(@"SELECT `撤出_wms_jhlzh`.`辅助通道`  as `Shy`,`撤出_wms_jhlzh`.`创建时间` as `Cqy`,`撤出_wms_jhlzh`.`品名` as `Sjqtz`, id as `Lzh` FROM `撤出_wms_jhlzh` WHERE `撤出_wms_jhlzh`.`订单编号2` = '" + EscapeSqlValue(obj) + "'", "默认打印架");
                JPSfjqddprint(dt, "默认打印架");
            }
            else
            {
                this.SetJPSTips("不是健康色聚乙烯");
            }
        }


        public void DPSTaskPrint(DPSJob job)
        {
            // Every selected module row carries job.dw as its 打印机 value, so the first copy goes to
            // the printer named by the device code itself. The modules chosen are those whose unit
            // shares the 标识 of the unit with 设备编码 equal to job.dw.
            job.print = JPSdprint(SQLHelp.Select("SELECT     '" + EscapeSqlValue(job.dw) + "' as '打印机'  ,`光电警示模块编号` as `ID`, `上架任务编号`as `Jobs` FROM `光电警示模块` WHERE `光电警示模块编号` IN ( SELECT `警示模块编号` FROM `光电警示单位` WHERE `标识` = ( SELECT `光电警示单位`.`标识` FROM `光电警示单位` WHERE `设备编码` = '" + EscapeSqlValue(job.dw) + "' ) )"), "上架标签机");

            // The flag is set only when both copies were sent.
        }


        public void SetBQTips(string msg)
        {
        }


        /// <summary>
        /// 增加拣货日志
        /// </summary>
        /// <param name="msg"></param>
        public void SetJPSTips(string msg)
        {
        }

        /// <summary>
        /// msg holds only the latest message; each call overwrites it.
        /// </summary>
        public void SetMessage(string msg)
        {
            this.msg = msg;
        }


        /// <summary>
        /// Loads the given detail IDs, groups them by shengccj, builds one text line per group
        /// through joinspec and prints all the lines as one image.
        /// </summary>
        public void PrintMxBill(List<string> barcodes)
        {
            List<string> str = new List<string>();
            // IDs are escaped and joined into one IN list; for example, a and b become ID in
            // ('a','b').
            var billss = CalvaRia.SQLHELP.SQLHelpList.Select<dzbq_mx>("select * from  dzbq_mx where ID in ('" + string.Join("','", barcodes.Select(b => EscapeSqlValue(b)).ToArray()) + "');", null);
            double doublemin = 999999999;
            // max stays -1 when no rows are found.
            var max = -1;
            // The sort key comes from shengccj: it is split on the listed characters, and pieces
            // are joined from the last one backwards until at least six characters are collected.
            // For example, A区,12345,678 gives 678, then 67812345, which sorts as 67812345.
            var itemss = billss.Select(d => new BiaoQian() { shengccj = d.shengccj, Shpgg = d.Shpgg, yxqz = d.yxqz }).GroupBy(d => d.shengccj).OrderByDescending(d =>
                    {
                        var removeStr = d.Key.Split('省', '市', '区', '县', '村', '路', '街', ',');
                        string a = "";
                        for (int i = removeStr.Length; i > 0; i--)
                        {
                            a += removeStr[i - 1];
                            if (a.Length >= 6)
                                break;
                        }
                        // double.Parse throws when the collected text is not numeric, and this
                        // method does not catch it.
                        return double.Parse(a);
                    }).ToArray();
            // Only the first group in sort order is examined, because of the break below. max
            // becomes the size of its largest Shpgg subgroup once any subgroup's earliest yxqz is
            // at most doublemin.
            foreach (var items in itemss)
            {
                var spmcSpecs = items.GroupBy(d => d.Shpgg);
                foreach (var item in spmcSpecs)
                {
                    var min = item.Min(d => double.Parse(d.yxqz));
                    if (min <= doublemin)
                    {
                        doublemin = min;
                        max = spmcSpecs.Max(d => d.Count());
                    }

                }
                break;
            }
            foreach (var items in itemss)
            {
                var spmcSpecs = items.GroupBy(d => d.Shpgg);

                str.Add(joinspec(spmcSpecs, max));
            }

            // Each block of up to 15 lines is one page step. 16 lines give b = 2, so the image
            // height is 640 + 270 = 910 and joinArray leaves out the per-line feeds. 1 to 15 lines
            // give b = 1 and a height of 640.
            byte b = (byte)Math.Ceiling(((double)str.Count) / 15);
            string s = joinArray(str, b > 1);
            jps_LabelServer.Instance.PrintImage(s, 1000, 640 + ((int)b - 1) * 270, false);

        }

        /// <summary>
        /// Builds one manufacturer's text: a header with padding for max columns, then each Shpgg
        /// subgroup's spec, expiry date and shengccj part.
        /// </summary>
        private string joinspec(IEnumerable<IGrouping<string, BiaoQian>> spmcSpecs, int max)
        {
            var sb = new StringBuilder("    ");
            foreach (var spec in spmcSpecs)
            {
                foreach (var spm in spec)
                {
                    // With max 1, the header names the first spec; with a larger max, the spec
                    // names move into each group line instead.
                    if (max == 1)
                        sb.Append(spm.Shpgg + ",");
                    break;
                }
                break;
            }
            // Adds one four-space pad per extra column, so max 3 adds two pads before the header
            // text.
            for (int i = 1; i <= max - 1; i++)
            {
                sb.Append("    ");
            }
            sb.Append("效期,生产日\n");
            foreach (var spec in spmcSpecs)
            {
                // Group entries follow one another with no newline between them; a single newline
                // closes the string.
                sb.Append("样例商号,");
                foreach (var spm in spec)
                {
                    // All items in a group share one Shpgg, so a group of two items writes the
                    // same spec twice.
                    if (max > 1)
                        sb.Append(spm.Shpgg + ",");
                }
                foreach (var spm in spec)
                {
                    // yxqz is read as an OLE Automation date number and printed as yyyy-MM-dd, for
                    // the group's first item only.
                    var time = DateTime.FromOADate(double.Parse(spm.yxqz));
                    sb.Append(time.ToString("yyyy-MM-dd") + ",");
                    break;
                }
                foreach (var spm in spec)
                {
                    // Prints the second comma-separated part of shengccj; a value with no comma
                    // throws IndexOutOfRangeException.
                    sb.Append(spm.shengccj.Split(',')[1]);
                    break;
                }
            }
            sb.Append("\n");
            return sb.ToString();
        }
        /// <summary>
        /// Starts with printer setup commands and converts each line through
        /// SampleRFID.Instance.PrintData. A feed 270 command follows each line only when more10 is
        /// false.
        /// </summary>
        private string joinArray(List<string> arr, bool more10)
        {
            StringBuilder sb = new StringBuilder("!!UF3.FNT\ngap-detect-threshold 0\nfeed 50\n");
            foreach (var str in arr)
            {
                sb = sb.Append(SampleRFID.Instance.PrintData(str));
                if (!more10)
                    sb.Append("feed 270\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Holds just the three detail fields that PrintMxBill groups, sorts and prints.
        /// </summary>
        class BiaoQian
        {
            public string shengccj
            {
                get; set;
            }
            public string Shpgg
            {
                get; set;
            }
            public string yxqz
            {
                get; set;
            }
        }
    }
}

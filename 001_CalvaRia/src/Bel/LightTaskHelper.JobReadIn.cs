/*
 * Runs one pass that moves jobs between the sqlTask database, the sqlLemp database and the
 * in-memory pool taskHz, then splits ready jobs into per-group tasks. It first settles pool jobs
 * at jkbs 9. Once their sqlTask rows read 2, they are written to sqlLemp and dropped; until then
 * they are queued again on unReturnDataQueue. An empty pool is rebuilt from sqlLemp rows at jkbs
 * 1. New sqlTask jobs at jkbs 0 whose detail count matches tms then join the pool and are
 * collected for sqlLemp. Pool jobs at jkbs 1 are set to 4 and sent whole to backDataQueue or split
 * by FenZu onto taskFactory, and the collected rows are written back in two transactions before
 * sqlLock is cleared.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalvaRia;
using CalvaRia.Del;
using CalvaRia.Model;
using Newtonsoft.Json.Linq;
using SqlSugar;

namespace CalvaRia.Bel
{
    public partial class LightTaskHelper
    {

        /// <summary>
        /// The steps run in a fixed order because later steps read lists that earlier ones fill.
        /// The rebuild's first and mxs decide what the read-in skips, and hzList, mxList, bqhz and
        /// bqmx are all written back at the end. Each pass opens its own pair of SqlSugar clients.
        /// </summary>
        private void RunTaskPass()
        {
            //dzbq_hz需要使用的
            //    带领明细添加之前 处理

            try
            {
                // sqlTask reads and flags the dzbq_hz and dzbq_mx rows, while sqlLemp holds the
                // BiaoQianHcHz and BiaoQianHcMx rows that the pool is rebuilt from.
                SqlSugarClient sqlTask = new SqlSugarClient(CreateConnection.CreateTaskSqlConfig());
                SqlSugarClient sqlLemp = new SqlSugarClient(CreateConnection.CreateSqlServerConfig());
                #region 第一步 回写 从57.58 读取过来 等待出库的数据  改为新增出库数据

                // ToList takes a snapshot, so taskHz.Remove inside the loop does not touch the
                // collection being enumerated; removing from a List<T> while enumerating it would
                // throw.
                var writtenBack = taskHz.Where(d => d.jkbs == 9).ToList();
                foreach (var item in writtenBack)
                {
                    // Every header and detail row of this job for this bendian is read back from
                    // sqlTask, and their jkbs values decide whether the job may leave the pool.
                    List<dzbq_hz> hzIsOver = sqlTask.Queryable<dzbq_hz>()
                    .Where(d => d.Job_No == item.Job_No && d.bendian == GlobalSetting.bendian )
                    .ToList();
                    List<dzbq_mx> mxIsOver = sqlTask.Queryable<dzbq_mx>()
                        .Where(d => d.Job_No == item.Job_No && d.bendian == GlobalSetting.bendian )
                        .ToList();

                    // The job stays pooled while any header is not 2, or while any detail below 20
                    // is not 2. For example, details at 2, 2 and 25 pass, since 25 is not below
                    // 20, but one detail at 1 holds the job back. When no rows are found at all,
                    // both Any calls are false and the job is removed.
                    if (hzIsOver.Any(d => d.jkbs != 2) || mxIsOver.Any(d => d.jkbs != 2 && d.jkbs < 20))
                    {
                        SetJPSTips("任务" + item.Job_No + "回写任务数据库标识失败，有可能是表死锁");
                        // Every line is copied as a JobMx with State true. The job goes onto
                        // unReturnDataQueue with MxCount 1, but its pool entry keeps jkbs 9. The
                        // same check and enqueue therefore repeat on every later pass until the
                        // rows read 2.
                        var list = item.dzbqMx.Select(m => new JobMx
                        {
                            shans = m.shans,
                            shl = m.shl,
                            sjshl = m.sjshl,
                            spid = m.spid,
                            State = true,
                            dj_sn = m.dj_sn,
                            color = m.color,
                            djbh = m.djbh,
                            dw = m.dw,
                            ID = m.ID,
                            jhwctime = m.jhwctime,
                            jkbs = m.jkbs,
                            Job_No = m.Job_No,
                            jwh = m.jwh,
                            lzh = m.lzh,
                            PickupName = m.PickupName,
                            pihao = m.pihao,
                            shengccj = m.shengccj,
                            spmch = m.spmch,
                            Shpgg = m.Shpgg,
                            yxqz = m.yxqz
                        }).ToList();
                        unReturnDataQueue.Enqueue(new FenZuTask()
                        {
                            Job_No = item.Job_No,
                            rwbs = item.dzbqHz.rwbs,
                            fhtbh = item.dzbqHz.fhtbh,
                            bgyrq = item.dzbqHz.bgyrq,
                            ID = item.ID,
                            jhwctime = item.dzbqHz.jhwctime,
                            jkbs = item.jkbs,
                            tms = item.dzbqHz.tms,
                            up_bj = item.dzbqHz.up_bj,
                            MxCount = 1,
                            TaskState = EFzTState.Default,
                            Details = list
                        });

                        continue;
                    }
                    else
                    {
                        SetJPSTips("任务" + item.Job_No + "已移除缓存");
                        BiaoQianHcHz cacheItem = item.dzbqHz;
                        // The header copy is saved to sqlLemp with jkbs 2 before the job leaves
                        // taskHz. A later pass neither checks nor dispatches it again.
                        cacheItem.jkbs = 2;
                        sqlLemp.Updateable(cacheItem).ExecuteCommand();
                        taskHz.Remove(item);
                        continue;
                    }
                }

                //第一次进来是不会有这个数据的
                List<BiaoQianHcHz> first = new List<BiaoQianHcHz>();
                List<BiaoQianHcMx> mxs = new List<BiaoQianHcMx>();
                // The rebuild runs only when the pool is empty. Otherwise first and mxs stay empty
                // lists, and the read-in below treats them as holding no jobs.
                if (taskHz.Count == 0)
                {
                    // Header rows with jkbs 1 include those inserted at the end of a pass, since
                    // the read-in sets jkbs 1 on them before they go into hzList.
                    first = sqlLemp.Queryable<BiaoQianHcHz>()
                        .Where(d => d.jkbs == 1 && d.bendian == GlobalSetting.bendian).ToList();
                    // Details are joined to their header by Job_No and kept only when that header
                    // has jkbs 1; only the detail columns are returned.
                    mxs = sqlLemp.Queryable<BiaoQianHcMx, BiaoQianHcHz>((a, b) =>
                            new object[] { JoinType.Left, a.Job_No == b.Job_No }).Where((a, b) =>
                            b.jkbs == 1 && a.bendian == GlobalSetting.bendian)
                        .Select((a, b) => a)
                        .ToList();
                    if (first?.Count != 0)
                    {
                        first.ForEach(d =>
                        {
                            // taskHz grows inside this ForEach, so a Job_No that appears twice in
                            // first is added to the pool once.
                            var notInPool = taskHz.All(s => s.Job_No != d.Job_No);
                            if (notInPool)
                            {
                                if (mxs == null)
                                {
                                    d.jkbs = 10;
                                    sqlLemp.Updateable(d).ExecuteCommand();
                                    SetJPSTips("缓存" + d.Job_No + "未找到对应的明细信息");
                                }
                                else
                                {
                                    // Detail copies keep their stored jkbs, unlike the read-in
                                    // below, which sets 1. After a rebuild, only the lines still
                                    // at 1 count as open in step three.
                                    var cjmx = mxs.Where(s => s.Job_No == d.Job_No).Select(s => new dzbq_mx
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
                                        yxqz = s.yxqz,
                                    }).ToList();
                                    // A header with no detail rows is set to jkbs 10 in sqlLemp,
                                    // so the jkbs 1 query leaves it out of later rebuilds.
                                    if (cjmx == null || cjmx.Count == 0)
                                    {
                                        d.jkbs = 10;
                                        sqlLemp.Updateable(d).ExecuteCommand();
                                        SetJPSTips("缓存" + d.Job_No + "未找到对应的明细信息");
                                    }
                                    else
                                    {
                                        //映射表里获取的东西
                                        var firstMx = cjmx.First();
                                        //获取机械手带领映射
                                        var fenzu = lempList.FirstOrDefault(s => s.Jwh == firstMx.jwh)?.FenZu;
                                        // The group is looked up from the first detail's jwh only.
                                        // When no lempList entry matches, the job is not pooled,
                                        // but its sqlLemp row keeps jkbs 1, so the next rebuild
                                        // tries it again.
                                        if (fenzu == null)
                                        {
                                            SetJPSTips("架位号" + firstMx.jwh + "未找到映射信息");
                                        }
                                        else
                                        {
                                            // The pooled entry starts at jkbs 1, which is what
                                            // step three selects for dispatch; the header copy
                                            // keeps the stored values.
                                            taskHz.Add(new TaskDataModel()
                                            {
                                                Job_No = d.Job_No,
                                                ID = d.ID,
                                                jkbs = 1,
                                                Lzh = firstMx.lzh,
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
                                                    up_bj = d.up_bj,
                                                },
                                                dzbqMx = cjmx

                                            });
                                        }
                                    }
                                }
                            }
                        });
                    }
                }



                #endregion
                #region task init 
                // hzList and mxList collect the rows that are inserted into sqlLemp at the end of
                // the pass.
                List<BiaoQianHcHz> hzList = new List<BiaoQianHcHz>();
                List<BiaoQianHcMx> mxList = new List<BiaoQianHcMx>();
                // Headers and details still at jkbs 0 for this bendian are the new work. Both
                // lists are written back whole at the end, so every jkbs change made to their
                // items below reaches sqlTask.
                var bqhz = sqlTask.Queryable<dzbq_hz>()
                    .Where(d => d.jkbs == 0 && d.bendian == GlobalSetting.bendian).ToList();
                var bqmx = sqlTask.Queryable<dzbq_mx>()
                    .Where(d => d.jkbs == 0 && d.bendian == GlobalSetting.bendian ).ToList();
                if ((bqhz?.Count ?? 0) > 0)
                {
                    // Nothing is read in unless both headers and details are found. A header with
                    // no pending details waits for a later pass.
                    if ((bqmx?.Count ?? 0) > 0)
                    {
                        //标题的定义出库标志  0没出库 1下架2撤销3加工4下架完成
                        bqhz.ForEach(d =>
                        {
                            SetJPSTips("从任务表中读取到Job_no：" + d.Job_No + "开始逻辑处理");
                            // The header is marked 1 in memory before any check. It is written
                            // back as 1 even when the job is skipped for being in first or already
                            // in the pool, unless the tms check below resets it to 0.
                            d.jkbs = 1;
                            if (first == null)
                            {
                                first = new List<BiaoQianHcHz>();
                            }
                            // A job that came back in the rebuild is skipped entirely. It is
                            // neither added nor queued for sqlLemp again, and its pending details
                            // keep their 0.
                            if (first.All(s => s.Job_No != d.Job_No))
                            {
                                //不在正在处理中的单据中

                                var notInPool = taskHz.All(s => s.Job_No != d.Job_No);
                                // A job already in taskHz is not read in again, yet its header
                                // still reaches hzList further down.
                                if (notInPool)
                                {
                                    SetJPSTips("Job_no：" + d.Job_No + "加入任务池");
                                    // The copies get jkbs 1, so step three sees every line of a
                                    // newly read job as still to pick.
                                    var cjmx = bqmx.Where(s => s.Job_No == d.Job_No).Select(s => new dzbq_mx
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
                                        yxqz = s.yxqz,
                                    }).ToList();
                                    // The detail count must equal tms on the header. For example,
                                    // tms 5 with 4 details found means the job is not complete
                                    // yet. The header goes back to 0 so a later pass reads it
                                    // again. Its details were never set to 1, so they stay pending
                                    // too, and it is not put into the cache until it is complete.
                                    if (cjmx == null || cjmx.Count == 0 || cjmx.Count != d.tms)
                                    {
                                        d.jkbs = 0;
                                        sqlTask.Updateable(d).ExecuteCommand();
                                        SetJPSTips("任务" + d.Job_No + "未找到对应的明细信息");
                                        // The return leaves only this lambda, so the next header
                                        // is still processed. This header never reaches hzList.
                                        return;
                                    }
                                    else
                                    {
                                        #region 业务方法 add

                                        //把明细中的带来改为状态已经读取了
                                        bqmx.Where(s => s.Job_No == d.Job_No).ToList().ForEach(k =>
                                        {
                                            // Each detail of the job is flagged 1 on the bqmx item
                                            // itself, so the write-back at the end stores it. It
                                            // is queued for sqlLemp only when no rebuilt detail
                                            // row has this Job_No.
                                            k.jkbs = 1;
                                            if (mxs.All(s => s.Job_No != k.Job_No))
                                            {
                                                mxList.Add(k);
                                            }

                                        });
                                        //映射表里获取的东西
                                        var firstMx = cjmx.First();
                                        //获取机械手带领映射
                                        var fenzu = lempList.FirstOrDefault(s => s.Jwh == firstMx.jwh)?.FenZu;
                                        // As in the rebuild, a missing group keeps the job out of
                                        // the pool. Its header and details are still queued for
                                        // sqlLemp and flagged 1 in sqlTask, so the job can come
                                        // back only through a rebuild from sqlLemp.
                                        if (fenzu == null)
                                        {
                                            SetJPSTips("架位号" + firstMx.jwh + "未找到映射信息");
                                        }
                                        else
                                        {
                                            taskHz.Add(new TaskDataModel()
                                            {
                                                Job_No = d.Job_No,
                                                ID = d.ID,
                                                jkbs = 1,//出库状态 
                                                Lzh = firstMx.lzh,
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
                                                    up_bj = d.up_bj,
                                                },
                                                dzbqMx = cjmx

                                            });
                                        }

                                        #endregion
                                    }
                                }

                                // This line is reached for each header that was not in first and
                                // did not fail the tms check, whether or not it was pooled here.
                                hzList.Add(d);
                            }
                        });
                    }

                }
                #endregion

                #region 第三步 将task添加到taskFactory 中
                try
                {
                    // With GetTaskType 1, nothing is dispatched. Pooled jobs keep jkbs 1 and are
                    // sent by the first later pass where it differs.
                    if (GetTaskType != 1)
                    {
                        //标准表达式
                        IEnumerable<TaskDataModel> query = taskHz.Where(d => d.jkbs == 1);
                        // query is deferred: Count runs the filter, and foreach runs it again.
                        // Setting jkbs 4 on an item changes no list, so the enumeration is
                        // unaffected, and the job is not selected on later passes.
                        if (query.Count() > 0)
                        {
                            // taskTemp maps each FenZu key to its FenZuTasks. It is filled for all
                            // selected jobs before anything is enqueued.
                            Dictionary<string, List<FenZuTask>> taskTemp = new Dictionary<string, List<FenZuTask>>();
                            foreach (TaskDataModel item in query)
                            {
                                //修改 加工中
                                item.jkbs = 4;
                                List<dzbq_mx> list = item.dzbqMx;
                                //如果数量为0 代表全盘完成
                                if (list.Count(d => d.jkbs == 1) == 0)
                                {
                                    // When no line is at jkbs 1, the job goes whole to
                                    // backDataQueue with every JobMx State true and MxCount 1. The
                                    // FenZuTask takes the item's jkbs, which is already 4.
                                    List<JobMx> models = item.dzbqMx.Select(m => new JobMx
                                    {
                                        shans = m.shans,
                                        shl = m.shl,
                                        sjshl = m.sjshl,
                                        spid = m.spid,
                                        State = true,
                                        dj_sn = m.dj_sn,
                                        color = m.color,
                                        djbh = m.djbh,
                                        dw = m.dw,
                                        ID = m.ID,
                                        jhwctime = m.jhwctime,
                                        jkbs = m.jkbs,
                                        Job_No = m.Job_No,
                                        jwh = m.jwh,
                                        lzh = m.lzh,
                                        PickupName = m.PickupName,
                                        pihao = m.pihao,
                                        spmch = m.spmch,
                                        shengccj = m.shengccj,
                                        Shpgg = m.Shpgg,
                                        yxqz = m.yxqz,
                                    }).ToList();
                                    backDataQueue.Enqueue(new FenZuTask()
                                    {
                                        Job_No = item.Job_No,
                                        rwbs = item.dzbqHz.rwbs,
                                        fhtbh = item.dzbqHz.fhtbh,
                                        bgyrq = item.dzbqHz.bgyrq,
                                        ID = item.ID,
                                        jhwctime = item.dzbqHz.jhwctime,
                                        jkbs = item.jkbs,
                                        tms = item.dzbqHz.tms,
                                        up_bj = item.dzbqHz.up_bj,
                                        MxCount = 1,
                                        TaskState = EFzTState.Default,
                                        Details = models
                                    });
                                }
                                else
                                {
                                    //映射表里获取的东西
                                    string GroupId = "";
                                    // Lines are grouped by the FenZu of their own jwh, so one job
                                    // can be split across groups. For example, take open lines on
                                    // A and C and a done line on B, with A and B in G1 and C in
                                    // G2. G1 then gets one task with two details and MxCount 1,
                                    // and G2 one task with MxCount 1.
                                    foreach (var m in list)
                                    {
                                        // toPick is true for a line that still has to be picked.
                                        bool toPick = m.jkbs == 1;
                                        // Each line starts with State false; the flag changes only
                                        // once a lempList entry is found.
                                        JobMx jobmx = new JobMx
                                        {
                                            shans = m.shans,
                                            shl = m.shl,
                                            sjshl = m.sjshl,
                                            spid = m.spid,
                                            State = false,
                                            dj_sn = m.dj_sn,
                                            color = m.color,
                                            djbh = m.djbh,
                                            dw = m.dw,
                                            ID = m.ID,
                                            jhwctime = m.jhwctime,
                                            jkbs = m.jkbs,
                                            Job_No = m.Job_No,
                                            jwh = m.jwh,
                                            lzh = m.lzh,
                                            PickupName = m.PickupName,
                                            pihao = m.pihao,
                                            spmch = m.spmch,
                                            shengccj = m.shengccj,
                                            Shpgg = m.Shpgg,
                                            yxqz = m.yxqz,
                                        };

                                        // A line whose jwh has no lempList entry is left out of
                                        // every group. The rest of the job is still sent.
                                        var lemp = lempList.FirstOrDefault(d => d.Jwh == m.jwh);
                                        if (lemp == null)
                                        {
                                            SetJPSTips("架位号" + m.jwh + "没有映射电子标签");
                                        }
                                        else
                                        {
                                            // State is true for a line that is not at jkbs 1, so
                                            // true marks a line that needs no pick.
                                            jobmx.State = !toPick;
                                            jobmx.Lemp = lemp;
                                            // GroupId is set only here, so its empty starting
                                            // value is never used as a key.
                                            GroupId = lemp.FenZu;

                                            #region 按照分组分配任务

                                            if (taskTemp.ContainsKey(GroupId))
                                            {
                                                var fenzutasklist = taskTemp[GroupId];
                                                // Within a group, a job has at most one FenZuTask,
                                                // because a new one is added only when this lookup
                                                // finds none.
                                                var t = fenzutasklist.FirstOrDefault((FenZuTask d) => d.Job_No == item.Job_No);
                                                if (t != null)
                                                {
                                                    //查找  任务中 原子任务 是否存在
                                                    JobMx jobMx = t.Details.FirstOrDefault((d) => d.jwh == jobmx.jwh && d.State == jobmx.State);
                                                    if (jobMx == null)
                                                    {
                                                        // A new position or state adds a detail. MxCount
                                                        // counts open lines only, in the same way as the
                                                        // toPick ? 1 : 0 used when a task is created.
                                                        t.Details.Add(jobmx);
                                                        if (toPick)
                                                        {
                                                            t.MxCount += 1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Two lines of one state on the same position are
                                                        // merged and their quantities added. For example,
                                                        // shl 3 and 2 become one light showing 5, and
                                                        // MxCount does not change. A picked and an open
                                                        // line stay apart, so the open one lights.
                                                        jobMx.shl = jobMx.shl + jobmx.shl;
                                                    }
                                                }
                                                else
                                                {
                                                    // The job's first line in an existing group starts
                                                    // its FenZuTask, with MxCount 1 for an open line and
                                                    // 0 for a done one.
                                                    fenzutasklist.Add(new FenZuTask
                                                    {
                                                        Job_No = item.Job_No,
                                                        rwbs = item.dzbqHz.rwbs,
                                                        fhtbh = item.dzbqHz.fhtbh,
                                                        bgyrq = item.dzbqHz.bgyrq,
                                                        ID = item.ID,
                                                        jhwctime = item.dzbqHz.jhwctime,
                                                        jkbs = item.jkbs,
                                                        tms = item.dzbqHz.tms,
                                                        up_bj = item.dzbqHz.up_bj,
                                                        MxCount = toPick ? 1 : 0,
                                                        TaskState = EFzTState.Default,
                                                        Details = new List<JobMx>() { jobmx }
                                                    });
                                                }
                                            }
                                            else
                                            {
                                                // The first line seen for a group creates the key
                                                // together with its list and task.
                                                taskTemp.Add(GroupId, new List<FenZuTask>() { new FenZuTask
                                                {
                                                    Job_No = item.Job_No,
                                                    rwbs = item.dzbqHz.rwbs,
                                                    fhtbh = item.dzbqHz.fhtbh,
                                                    bgyrq = item.dzbqHz.bgyrq,
                                                    ID = item.ID,
                                                    jhwctime = item.dzbqHz.jhwctime,
                                                    jkbs = item.jkbs,
                                                    tms = item.dzbqHz.tms,
                                                    up_bj = item.dzbqHz.up_bj,
                                                    MxCount = toPick ? 1 : 0,
                                                    TaskState = EFzTState.Default,
                                                    Details = new List<JobMx>() { jobmx }
                                                } });
                                            }

                                            #endregion
                                        }
                                    }
                                }
                            }

                            // Enqueueing waits until all jobs are grouped, so each FenZuTask
                            // reaches its taskFactory queue with all of its lines.
                            foreach (var item in taskTemp)
                            {
                                foreach (var v in item.Value)
                                {
                                    // A group without a taskFactory queue is only reported and its
                                    // task is dropped. The job already has jkbs 4, so later passes
                                    // do not send it again.
                                    if (taskFactory.ContainsKey(item.Key))
                                        taskFactory[item.Key].Enqueue(v);
                                    else
                                    {
                                        if (v.Details != null && v.Details.Count > 0)
                                            SetJPSTips("处理读取到的数据，分配给任务池时发生异常：不存在标签映射中的" + v.Details[0].jwh + "对应的分组" + item.Key);
                                        else
                                        {
                                            SetJPSTips("处理读取到的数据，分配给任务池时发生异常：不存在标签映射中的" + v.Job_No + "对应的明细为空");
                                        }
                                    }
                                }
                            }


                        }

                    }

                }
                catch (Exception e)
                {
                    // An error here is logged, and the write-back below still runs, because this
                    // catch sits inside the outer try.
                    SetJPSTips("处理读取到的数据，分配给任务池时发生异常：" + e.Message + e.StackTrace);
                }

                #endregion
                #region 第四步数据回写数据库 数据库标志位
                //标志位入库
                if (hzList.Count > 0 && mxList.Count > 0)
                {
                    // The sqlLemp insert runs only when both lists have rows. hzList alone inserts
                    // nothing, for example when every read-in job was already pooled. Headers and
                    // details share one transaction, so a failure leaves neither.
                    try
                    {
                        //入库
                        sqlLemp.Ado.BeginTran();
                        sqlLemp.Insertable(hzList).ExecuteCommand();
                        sqlLemp.Insertable(mxList).ExecuteCommand();
                        //入库
                        sqlLemp.Ado.CommitTran();
                    }
                    catch (Exception e)
                    {
                        // Rolling back undoes both inserts, but the sqlTask flags below are still
                        // written, so these jobs are not read from sqlTask again.
                        sqlLemp.Ado.RollbackTran();
                        SetJPSTips("回写临时表发生异常：" + e.Message + e.StackTrace);
                    }
                }
                //标志位出库
                if ((bqhz?.Count ?? 0) > 0 && (bqmx?.Count ?? 0) > 0)
                {
                    try
                    {
                        //入库
                        sqlTask.Ado.BeginTran();
                        // Every header and detail read this pass is updated with its in-memory
                        // jkbs. Headers become 1 unless they were reset to 0. Details become 1
                        // only for jobs that passed the tms check, and the rest are written with
                        // the 0 they had.
                        sqlTask.Updateable(bqhz).ExecuteCommand();
                        sqlTask.Updateable(bqmx).ExecuteCommand();
                        //入库
                        sqlTask.Ado.CommitTran();
                    }
                    catch (Exception e)
                    {
                        // Rolling back leaves header and detail flags unchanged together, so rows
                        // still at 0 are read again on the next pass.
                        sqlTask.Ado.RollbackTran();
                        SetJPSTips("回写任务表发生异常：" + e.Message + e.StackTrace);
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                // An exception in the reads, in the rebuild or in the read-in ends up here and
                // skips the remaining steps of this pass.
                SetJPSTips("从数据库读取任务发生异常：" + e.Message + e.StackTrace);
            }

            // This line sits after the outer catch, so sqlLock is reset to 0 whether the pass
            // finished or an exception was logged.
            Interlocked.Exchange(ref sqlLock, 0);
        }
    }
}

/*
 * SqlSugar-mapped header row of a job, keyed by Job_No. Its text columns carry lengths from their
 * attributes, and its flag columns are nullable ints. dzbq_hz and, through it, FenZuTask and
 * ShowTask reuse this shape.
 */
using SqlSugar;
using System;

namespace CalvaRia.Model
{
    /// <summary>
    /// Job_No is the only primary key, so entity-based updates and deletes match on it alone. up_bj
    /// is a non-nullable int, so it is 0 unless set.
    /// </summary>
    public class BiaoQianHcHz:Model.BaseModel
    {
           /// <summary>
           /// Marked ignored, so SqlSugar never reads or writes it; it stays 0 unless code sets it
           /// in memory.
           /// </summary>
           [SugarColumn(IsIgnore =true)]
           public int ID { get; set; }

           /// <summary>
           /// Desc:订单号
           /// Default:
           /// Nullable:False
           /// </summary>           
           [SugarColumn(IsPrimaryKey = true, Length =30)]
           public string Job_No {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=19)]
           public string bgyrq {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=20)]
           public string jhwctime {get;set;}

           /// <summary>
           /// Desc:分货编号
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=5)]
           public string fhtbh {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=12)]
           public string rwbs {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           public int? jkbs {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           public int ?tms {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:False
           /// </summary>           
           public int up_bj {get;set;}
    }
}

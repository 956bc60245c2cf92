/*
 * SqlSugar-mapped detail row of a job, one per document line. Job_No links it to a header row, but
 * the primary key is the pair djbh and dj_sn. shl is a required int, while sjshl and the flag
 * columns are nullable. Text columns take lengths from their attributes. dzbq_mx, ShowTaskMx,
 * JobShow and JobMx all build on this shape.
 */
using SqlSugar;
using System;

namespace CalvaRia.Model
{
    /// <summary>
    /// Because the key is composite, rows with the same djbh and different dj_sn are distinct.
    /// Job_No is outside the key and can repeat across many rows.
    /// </summary>
    public class BiaoQianHcMx:Model.BaseModel
    {
           /// <summary>
           /// Ignored by SqlSugar, so it is never stored; it stays 0 unless set in memory.
           /// </summary>
           [SugarColumn(IsIgnore =true)]
           public int ID { get; set; }

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:False
           /// </summary>           
           [SugarColumn(Length=24)]
           public string Job_No {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=15)]
           public string PickupName {get;set;}

           /// <summary>
           /// Desc:巷道灯号
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=10)]
           public string lzh {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=20)]
           public string jhwctime {get;set;}

           /// <summary>
           /// Desc:格位数
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=15)]
           public string jwh {get;set;}

           /// <summary>
           /// Desc:商品编号
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=11)]
           public string spid {get;set;}

           /// <summary>
           /// Desc:数量
           /// Default:
           /// Nullable:False
           /// </summary>           
           public int shl {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           public int? sjshl {get;set;}

           /// <summary>
           /// Desc:单位
           /// Default:
           /// Nullable:True
           /// </summary>           
           [SugarColumn(Length=4)]
           public string dw {get;set;}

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
           public int? shans {get;set;}

           /// <summary>
           /// Desc:
           /// Default:
           /// Nullable:True
           /// </summary>           
           public int? color {get;set;}

           /// <summary>
           /// Desc:单据编号
           /// Default:0
           /// Nullable:False
           /// </summary>           
           [SugarColumn(IsPrimaryKey =true, Length=14)]
           public string djbh {get;set;}

           /// <summary>
           /// Desc:序号
           /// Default:0
           /// Nullable:False
           /// </summary>           
           [SugarColumn(IsPrimaryKey =true)]
           public int dj_sn {get;set;}

           /// <summary>
           /// These five strings have no SugarColumn attribute, so they map to columns with the
           /// property names and no declared length.
           /// </summary>
           public string pihao { get; set; }
           public string spmch { get; set; }
           public string shengccj { get; set; }
           public string yxqz { get; set; }
          public string Shpgg { get; set; }
    }
}

/*
 * Plain data shapes with no behaviour: a request with TaskType, LouCeng and Value, a three-state
 * ETsjHttpState, a response with Msg_code and Msg_info, and a task record that Jk_wcs_xjrwd
 * inherits without change.
 */
using System;

namespace ElroLia.WCSModel
{
    public class WcsTsjModel
    {
        public string TaskType { get; set; }

        public int LouCeng { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// The explicit values 0, 1 and 2 keep each numeric code fixed even if the members are
    /// reordered.
    /// </summary>
    public enum ETsjHttpState
    {
        Ok = 0,
        Empty = 1,
        Err = 2
    }

    public class WcsTsjResponse
    {

        //返回状态码              
        public int Msg_code { get; set; }             
        //返回信息              
        public string Msg_info { get; set; }    


    }


    /// <summary>
    /// Issm is a string rather than a bool, so code that checks it must compare against the text
    /// "1" or "0".
    /// </summary>
    public class InspectionTaskInterface
    {
        //作业ID              
        public string Zzxid { get; set; }             
        //单据号              
        public string ReceiptNo { get; set; }             
        //托盘编号              
        public string Tckid { get; set; }             
        //空托出去时间              
        public DateTime ksTime { get; set; }             
        //实际时间              
        public DateTime smTime { get; set; }             
        //是否实际出去（1为是，0为否）              
        public string Issm { get; set; }    
    }

    /// <summary>
    /// WMS 下架任务接口表，成员同 InspectionTaskInterface
    /// </summary>
    public class Jk_wcs_xjrwd : InspectionTaskInterface
    {
    }
}

/*
 * Maps a tag code and name to a tag UID within a FenZu group, with Index giving its place in that
 * group. LanZiData pairs a group with a lane number.
 */
using System;

namespace CalvaRia.Model
{
    public class RfidBindHumanTable:BaseModel
    {
        /// <summary>
        /// Index just stores and returns this field with no checks, so any int, including a
        /// negative one, is kept.
        /// </summary>
        private int _index;
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 电子标签号码
        /// </summary>
        public string DzyCode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string DzyName { get; set; }
        /// <summary>
        /// 标签UID
        /// </summary>
        public string UID { get; set; }
        /// <summary>
        /// 分组
        /// </summary>
        public string FenZu { get; set; }
        /// <summary>
        /// 分组中的一个小顺序
        /// </summary>
        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }
    }
    public class LanZiData
    {
        /// <summary>
        /// 分组
        /// </summary>
        public string FenZu { get; set; }
        /// <summary>
        /// 巷道号
        /// </summary>
        public string Lzh { get; set; }
    }
}

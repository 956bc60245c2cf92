/*
 * Holds two LinkModel settings in one object: one for the task database and one for the
 * electronic-location database.
 */
using DataBaseConnectionString;

namespace CalvaRia.Del
{
    public class LempTaskLink
    {
        /// <summary>
        /// 任务数据库
        /// </summary>
        public LinkModel TaskLink { get; set; }
        /// <summary>
        /// 电子货位数据库
        /// </summary>
        public LinkModel LempLink { get; set; }
    }
}

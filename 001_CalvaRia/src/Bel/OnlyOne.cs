/*
 * Keeps one shared instance holding two task pools keyed by group or box name: FenZuTask picking
 * tasks and DPSJob jobs. The instance is created on the first read of Intence. Both Add methods
 * replace an existing entry with the same key instead of failing on a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace CalvaRia.Bel
{
    public class OnlyOne
    {
        private static OnlyOne onlyOne = null;
        public static OnlyOne Intence
        {
            get
            {
                if (onlyOne == null)
                {
                    onlyOne = new OnlyOne();
                }
                return onlyOne;
            }
        }

        public Dictionary<String, Model.FenZuTask> JPSFactory { get; set; }   //拣货任务池子，一个分组是一个任务


        public Dictionary<String, Model.DPSJob> DPSFactory { get; set; }   //点播任务池子，一个框是一个任务


        /// <summary>
        /// 添加任务到任务池
        /// </summary>
        /// <param name="fenzu"></param>
        /// <param name="task"></param>
        public bool AddTask(string fenzu, Model.FenZuTask task)
        {
            // A null or empty task is rejected with false and leaves any existing entry for the
            // key untouched; a null key makes the dictionary throw.
            if (task == null || task.MxCount == 0) return false;
            if (JPSFactory.ContainsKey(fenzu)) JPSFactory[fenzu] = task;
            else
            {
                JPSFactory.Add(fenzu, task);
            }
            return true;
        }

        public bool AddDPSTask(string fenzu, Model.DPSJob task)
        {
            // A DPSJob with no Jobs is rejected in the same way as an empty picking task.
            if (task == null || task.Jobs.Count == 0) return false;
            if (DPSFactory.ContainsKey(fenzu)) DPSFactory[fenzu] = task;
            else
            {
                DPSFactory.Add(fenzu, task);
            }
            return true;
        }


        /// <summary>
        /// Both dictionaries are allocated here, so callers of Intence can add tasks straight away.
        /// </summary>
        private OnlyOne()
        {
            JPSFactory = new Dictionary<string, Model.FenZuTask>();

            DPSFactory = new Dictionary<string, Model.DPSJob>();


        }
    }
}

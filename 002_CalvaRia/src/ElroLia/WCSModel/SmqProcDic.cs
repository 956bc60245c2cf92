/*
 * Maps each EFbkType value, stored as its int, to a procedure name through one shared instance
 * that Instence creates on first read and then reuses.
 */
using System.Collections.Generic;

namespace ElroLia.WCSModel
{
    public class SmqProcDic
    {
        private static SmqProcDic instence;
        public static SmqProcDic Instence
        {
            get
            {
                if (instence == null)
                {
                    instence = new SmqProcDic();
                }
                return instence;
            }
        }

        public Dictionary<int, string> smqProc = new Dictionary<int, string>();

        public SmqProcDic()
        {
            // Keys are the enum cast to int, so lookups need (int)EFbkType. Add throws on a
            // repeated key, and the indexer throws KeyNotFoundException for an absent key.
            smqProc.Add((int)EFbkType.派箱, "P_WcsPx");
            smqProc.Add((int)EFbkType.拣货口, "P_WcsJhk");
            smqProc.Add((int)EFbkType.复核口, "P_WcsFhk");
            smqProc.Add((int)EFbkType.集货口, "P_WcsJihk");
            smqProc.Add((int)EFbkType.入库口, "P_WcsRkk");
            // TCP电子秤 maps to an empty name, while both scale collection-port types share P_WcsCz.
            smqProc.Add((int)EFbkType.TCP电子秤, "");
            smqProc.Add((int)EFbkType.TCP电子秤集货口, "P_WcsCz");
            smqProc.Add((int)EFbkType.自动分配复核口, "P_WcsFhtResult");
            smqProc.Add((int)EFbkType.PLC电子秤集货口, "P_WcsCz");


        }
    }
}

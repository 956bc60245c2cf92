using System.Collections.Generic;

namespace ElroLia.WCSModel
{
    public class SmqProcDic
    {
        /// <summary>
        /// Lazily created on first access with no locking, so two threads reading Instence at once
        /// may each build a separate dictionary.
        /// </summary>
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
            // Keys match the integer values of EFbkType; key 5, the TCP scale type, maps to an
            // empty procedure name.
            smqProc.Add(0, "P_WcsPx");
            smqProc.Add(1, "P_WcsJhk");
            smqProc.Add(2, "P_WcsFhk");
            smqProc.Add(3, "P_WcsJihk");
            smqProc.Add(4, "P_WcsRkk");
            smqProc.Add(5, "");
            smqProc.Add(6, "P_WcsCz");
            smqProc.Add(7, "P_WcsFhtResult");
            // Keys 6 and 8 share the same procedure.
            smqProc.Add(8, "P_WcsCz");


        }
    }
}

/*
 * Starts the application with one main form, refusing to start when another process already holds
 * the named mutex.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace CalvaRia
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {

                Boolean isNew = false;
                //只充许有一个进程存在
                Mutex singleInstanceMutex = new Mutex(true, "电子标签拣货程序", out isNew);
                // isNew is false when another process already owns the mutex with this name, and
                // the exit code 1 then ends this process.
                if (!isNew)
                {
                    MessageBox.Show("程序已运行，不能再次打开！");
                    Environment.Exit(1);
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FrmMain());
                // Keeps the mutex from being collected, and so released, while the program runs.
                GC.KeepAlive(singleInstanceMutex);
            }
            catch(Exception ex)
            {
                // Any exception thrown while starting up or while the main form runs ends up here
                // and is shown as a message before Main returns.
                MessageBox.Show(ex.Message);
            }
        }
    }
}

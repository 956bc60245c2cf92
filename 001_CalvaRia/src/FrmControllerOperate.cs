/*
 * Reads a list of controllers from the IPINDEX file into a grid and connects to each one with the
 * driver chosen by Bel.GlobalSetting.cj. Load parses the file into dtSource, binds it to dgvMain,
 * then posts one pass over every grid row back to the UI thread; clicking a row's operate cell
 * repeats the connection for that row alone. Both paths write progress and result text into the
 * row's State cell. For ShangShang and FenveDex they also record the result code in
 * Bel.LightTaskHelper.GatewayState: Load only shows the code for ids already in it, while a click
 * always reopens and overwrites it.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalvaRia
{
    public partial class FrmControllerOperate : Form
    {
        /// <summary>
        /// Backs the grid. Its columns are created in Load with names that match the grid columns'
        /// DataPropertyName values, so each value lands in the right column.
        /// </summary>
        readonly DataTable dtSource = new DataTable();

        public FrmControllerOperate()
        {
            InitializeComponent();
        }

        private void FrmControllerOperate_Load(object sender, EventArgs e)
        {
            // With no file, Load returns before any column is added or the connection pass is set
            // up, so the grid stays empty and nothing connects.
            if (!File.Exists("IPINDEX"))
            {
                MessageBox.Show("文件IPINDEX不存在!");
                return;
            }
            // Rows below fill cells by index 0 to 2, so id, port and ip must stay the first three
            // columns; State is left unset for the connection pass to fill.
            dtSource.Columns.Add("id");
            dtSource.Columns.Add("port");
            dtSource.Columns.Add("ip");
            dtSource.Columns.Add("State");
            try
            {
                using (StreamReader sr = new StreamReader("IPINDEX"))
                {
                    string line;
                    // The id is the whole number at the start of the line. A line that does not
                    // match adds no row.
                    Regex reg = new Regex(@"^(\d+)\s(\d{1,5})\s(\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3})");
                    while ((line = sr.ReadLine()) != null)
                    {
                        // The port must be one to five digits followed by whitespace, so a line
                        // like "7 123456 ..." does not match; anything after the IP is ignored
                        // because the pattern has no end anchor.
                        var match = reg.Match(line);
                        if (!match.Success)
                            continue;
                        var id = match.Groups[1].Value;
                        var port = match.Groups[2].Value;
                        var ip = match.Groups[3].Value;
                        DataRow dr = dtSource.NewRow();
                        dr[0] = id;
                        dr[1] = port;
                        dr[2] = ip;

                        dtSource.Rows.Add(dr);
                    }
                }

                // The grid is bound only after every line is read, so a read error leaves it
                // unbound and the connection pass then finds no rows.
                dgvMain.DataSource = dtSource;
            }
            catch (Exception ex)
            {
                // After the message Load carries on and still starts the connection pass.
                MessageBox.Show("读取文件IPINDEX失败!" + ex.Message);
            }
            // Connect does no controller work itself; it only posts the real pass to the UI
            // thread, where every driver call and cell write happens.
            Action Connect = delegate
            {
                // If the form has no window handle yet when Connect runs, the pass is skipped and
                // rows are connected only by clicking.
                if(this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    try
                    {
                        // An exception in any row ends the whole loop, so later rows keep their
                        // old text and the user sees a single message.
                        foreach (DataGridViewRow dr in dgvMain.Rows)
                        {
                            int id = Convert.ToInt32(dr.Cells[dgvcID.Name].Value);
                            dr.Cells[dgvcState.Name].Value = "正在连接";
                            // Each driver block tests cj separately; only the block matching the
                            // configured value does anything.
                            if (Bel.GlobalSetting.cj == Bel.EBqCj.ShangShang)
                            {
                                // An id already cached by an earlier Load or click is not
                                // reopened. For example, an open returning -2 shows the
                                // failed-connection text and caches -2; the next Load takes the
                                // else branch and shows the abnormal-status text with code -2.
                                if (!Bel.LightTaskHelper.GatewayState.ContainsKey(id))
                                {
                                    var openState = Bel.LightTaskHelper.LED.Dap_Open(id);

                                    switch (openState)
                                    {
                                        case 1:
                                            dr.Cells[dgvcState.Name].Value = "正在检查控制器状态";
                                            break;
                                        case -1:
                                            dr.Cells[dgvcState.Name].Value = "Dap_Open()初始化API失败!";
                                            break;
                                        case -2:
                                            dr.Cells[dgvcState.Name].Value = "连接失败";
                                            break;
                                        case -10:
                                            dr.Cells[dgvcState.Name].Value = "发生严重异常";
                                            break;
                                    }

                                    // The status is asked only of an opened gateway; a failed
                                    // open keeps its own text and its code is cached.
                                    var state = openState == 1 ? Bel.LightTaskHelper.LED.GetGWStatus(id) : openState;
                                    // Only 7 is treated as connected; any other code from an
                                    // opened gateway shows the abnormal-status text with that
                                    // code.
                                    if (state == 7)
                                        dr.Cells[dgvcState.Name].Value = "控制器连接成功";
                                    else if (openState == 1)
                                        dr.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;

                                    // Add cannot meet an existing key here because of the check
                                    // above; a repeated id later in the same file takes the cached
                                    // branch instead.
                                    Bel.LightTaskHelper.GatewayState.Add(id, state);
                                }
                                else
                                {
                                    var state = Bel.LightTaskHelper.GatewayState[id];
                                    if (state == 7)
                                        dr.Cells[dgvcState.Name].Value = "控制器连接成功";
                                    else
                                        dr.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;
                                }
                            }
                            if (Bel.GlobalSetting.cj == Bel.EBqCj.FenveDex)
                            {
                                if (!Bel.LightTaskHelper.GatewayState.ContainsKey(id))
                                {
                                    var ip = dr.Cells[dgvcIP.Name].Value.ToString();
                                    int port = Convert.ToInt32(dr.Cells[dgvcPort.Name].Value);
                                    // When the ip is blank, -1 is cached, so later Loads show it
                                    // as abnormal without retrying; only a click tries again.
                                    int state = -1;

                                    if(string.IsNullOrWhiteSpace(ip))
                                    {
                                        dr.Cells[dgvcState.Name].Value = "控制器连接失败";
                                    }
                                    else
                                    {
                                        state = Bel.FenveDexControl.OpenAPI(id, ip, port);

                                        if (state == 7)
                                            dr.Cells[dgvcState.Name].Value = "控制器连接成功";
                                        else
                                            dr.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;

                                    }

                                    Bel.LightTaskHelper.GatewayState.Add(id, state);
                                }
                                else
                                {
                                    var state = Bel.LightTaskHelper.GatewayState[id];
                                    if (state == 7)
                                        dr.Cells[dgvcState.Name].Value = "控制器连接成功";
                                    else
                                        dr.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;
                                }
                            }
                            // HzHaoFang, SzRyb and CALRILIN register the controller and show a
                            // waiting text without touching GatewayState, so each Load registers
                            // them again.
                            if (Bel.GlobalSetting.cj == Bel.EBqCj.HzHaoFang)
                            {
                                var ip = dr.Cells[dgvcIP.Name].Value.ToString();
                                Bel.LightTaskHelper.pTL.xGatesAdd(id, ip);

                                dr.Cells[dgvcState.Name].Value = "控制器等待链接";
                            }
                            if (Bel.GlobalSetting.cj == Bel.EBqCj.SzRyb)
                            {
                                var ip = dr.Cells[dgvcIP.Name].Value.ToString();
                                var port = Convert.ToInt32(dr.Cells[dgvcPort.Name].Value);
                                Bel.RYBHelper.Add(id, ip, port);

                                dr.Cells[dgvcState.Name].Value = "控制器等待链接";
                            }
                            if (Bel.GlobalSetting.cj == Bel.EBqCj.CALRILIN)
                            {
                                var ip = dr.Cells[dgvcIP.Name].Value.ToString();
                                var port = Convert.ToInt32(dr.Cells[dgvcPort.Name].Value);
                                // There is only one Url, and each row overwrites it, so after the
                                // loop it holds the last row's ip and port.
                                SocketServer.CALRILINServer.Url = string.Format("http://{0}:{1}", ip, port);

                                dr.Cells[dgvcState.Name].Value = "控制器等待链接";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("控制器操作失败!" + ex.Message);
                        // This return ends only the posted pass; Load has already finished.
                        return;
                    }
                }));

            };
            // Calling BeginInvoke on the delegate runs Connect asynchronously, so Load returns and
            // the form can show before the pass is posted back.
            Connect.BeginInvoke(null, null);

        }

        /// <summary>
        /// Connects a single row synchronously on the UI thread with the same driver logic as Load,
        /// but it does not look at the cache first.
        /// </summary>
        private void dgvMain_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on a header reports index -1, which has no row or column to act on.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            // Only clicks in the operate button column start a connection; clicks on other cells
            // do nothing.
            if (dgvMain.Columns[e.ColumnIndex].Name == dgvcOperate.Name)
            {
                var row = dgvMain.Rows[e.RowIndex];
                int id = Convert.ToInt32(row.Cells[dgvcID.Name].Value);
                row.Cells[dgvcState.Name].Value = "正在连接";
                if (Bel.GlobalSetting.cj == Bel.EBqCj.ShangShang)
                {
                    var openState = Bel.LightTaskHelper.LED.Dap_Open(id);
                    switch (openState)
                    {
                        case 1:
                            row.Cells[dgvcState.Name].Value = "正在检查控制器状态";
                            break;
                        case -1:
                            row.Cells[dgvcState.Name].Value = "Dap_Open()初始化API失败!";
                            break;
                        case -2:
                            row.Cells[dgvcState.Name].Value = "连接失败";
                            break;
                        case -10:
                            row.Cells[dgvcState.Name].Value = "发生严重异常";
                            break;
                    }
                    var state = openState == 1 ? Bel.LightTaskHelper.LED.GetGWStatus(id) : openState;
                    if (state == 7)
                        row.Cells[dgvcState.Name].Value = "控制器连接成功";
                    else if (openState == 1)
                        row.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;

                    // Assigning through the indexer adds or replaces the entry, so the code from
                    // this reconnect is what later Loads will show.
                    Bel.LightTaskHelper.GatewayState[id] = state;
                }
                else if (Bel.GlobalSetting.cj == Bel.EBqCj.FenveDex)
                {
                    var ip = row.Cells[dgvcIP.Name].Value.ToString();
                    var port = Convert.ToInt32(row.Cells[dgvcPort.Name].Value);
                    // Unlike Load, this path does not check for a blank ip; the cell text goes
                    // straight to OpenAPI.
                    int state = Bel.FenveDexControl.OpenAPI(id, ip, port);

                    if (state == 7)
                        row.Cells[dgvcState.Name].Value = "控制器连接成功";
                    else
                        row.Cells[dgvcState.Name].Value = "控制器状态异常：返回状态码是" + state;
                    Bel.LightTaskHelper.GatewayState[id] = state;
                }
                else if (Bel.GlobalSetting.cj == Bel.EBqCj.HzHaoFang)
                {
                    var ip = row.Cells[dgvcIP.Name].Value.ToString();
                    Bel.LightTaskHelper.pTL.xGatesAdd(id, ip);

                    row.Cells[dgvcState.Name].Value = "控制器等待链接";
                }
                else if (Bel.GlobalSetting.cj == Bel.EBqCj.SzRyb)
                {
                    var ip = row.Cells[dgvcIP.Name].Value.ToString();
                    var port = Convert.ToInt32(row.Cells[dgvcPort.Name].Value);
                    Bel.RYBHelper.Add(id, ip, port);

                    row.Cells[dgvcState.Name].Value = "控制器等待链接";
                }

                // As in Load, the single Url takes the ip and port of whichever row was clicked
                // last.
                if (Bel.GlobalSetting.cj == Bel.EBqCj.CALRILIN)
                {
                    var ip = row.Cells[dgvcIP.Name].Value.ToString();
                    var port = Convert.ToInt32(row.Cells[dgvcPort.Name].Value);
                    SocketServer.CALRILINServer.Url = string.Format("http://{0}:{1}", ip, port);

                    row.Cells[dgvcState.Name].Value = "控制器等待链接";
                }

            }
        }
    }
}

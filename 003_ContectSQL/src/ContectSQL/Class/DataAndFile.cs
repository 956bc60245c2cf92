/*
 * Moves DataTable contents to and from caret-separated text files under a relative temp folder,
 * and does small file chores around them. DataSetToFile writes a header line of column names and
 * then one line per row, DataRowInToFile appends one row to such a file, and FileToDataTable reads
 * it back. DeleteTemp, isFileExists and MoveFile work on the same files, and every method builds
 * the path the same way, so a name written by one is found by the others. WriteErrorMsg appends
 * timestamped lines to a daily log, and StringFilters rewrites text through a fixed series of
 * replacements.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Windows.Forms;
using System.Web.UI;

namespace ContectSQL.Class
{
    public class DataAndFile
    {
        public DataAndFile() { }

        /// <summary>
        /// 数据集写文件
        /// </summary> 
        public static void DataSetToFile(DataTable ds, string fileName)
        {
            // FileMode.Create empties any existing file of that name, so each call replaces
            // earlier contents; the path is relative to the working directory, and the temp folder
            // must already exist.
            FileStream fs = new FileStream("temp/" + fileName + ".txt ", FileMode.Create);

            StreamWriter m_streamWriter = new StreamWriter(fs);

            //通过循环列名添加列头
            for (int i = 0; i < ds.Columns.Count; i++)
            {
                // The last column ends the line and every other column gets a ^ after it, so
                // columns A and B give "A^B". A table with no columns writes nothing.
                if (i == ds.Columns.Count - 1)
                {
                    m_streamWriter.WriteLine(ds.Columns[i].ColumnName.Trim());
                }
                else
                {
                    m_streamWriter.Write(ds.Columns[i].ColumnName.Trim() + "^");
                }
            }

            //每列之间输出^，末列输出换行符
            for (int i = 0; i < ds.Rows.Count; i++)
            {
                for (int j = 0; j < ds.Columns.Count; j++)
                {
                    if (j == ds.Columns.Count - 1)
                    {
                        // Trimming and dropping every ^ keeps each value to one field when the
                        // file is read back: the values 7 and " x^y " become "7^xy". Null values
                        // become empty fields.
                        m_streamWriter.WriteLine(ds.Rows[i][j].ToString().Trim().Replace("^", ""));
                    }
                    else
                    {
                        m_streamWriter.Write(ds.Rows[i][j].ToString().Trim().Replace("^", "") + "^");
                    }
                }
            }

            m_streamWriter.Close();
            fs.Close();
        }

        /// <summary>
        /// Appends only the first row, with no header, so the file should already begin with a
        /// header in the same column order, as DataSetToFile writes it. Append mode creates a
        /// missing file; a table with no rows throws at Rows[0].
        /// </summary>
        public static void DataRowInToFile(DataTable ds, string fileName)
        {
            FileStream fs = new FileStream("temp/" + fileName + ".txt ", FileMode.Append);

            StreamWriter m_streamWriter = new StreamWriter(fs);

            try
            {
                //每列之间输出^，末列输出换行符
                for (int i = 0; i < ds.Columns.Count; i++)
                {
                    if (i == ds.Columns.Count - 1)
                    {
                        m_streamWriter.WriteLine(ds.Rows[0][i].ToString().Trim().Replace("^", ""));
                    }
                    else
                    {
                        m_streamWriter.Write(ds.Rows[0][i].ToString().Trim().Replace("^", "") + "^");
                    }
                }
            }
            finally
            {
                m_streamWriter.Close();
                fs.Close();
            }
        }

        /// <summary>
        /// 文件读数据集 
        /// </summary>
        public static DataTable FileToDataTable(string fileName)
        {
            // Columns get the default string type, so values come back as strings whatever type
            // they were written from.
            DataTable ds = new DataTable();

            // An empty file throws on lines[0], since there is no header line.
            string[] lines = File.ReadAllLines("temp/" + fileName + ".txt ");

            string[] columnNames = lines[0].Split('^');

            //列
            foreach (string scol in columnNames)
            {
                // Names are trimmed; a repeated header name makes Columns.Add throw.
                DataColumn column = new DataColumn(scol.Trim());
                ds.Columns.Add(column);
            }

            //行
            for (int i = 1; i < lines.Length; i++)
            {
                DataRow dr = ds.NewRow();

                // A line with fewer fields than the header throws at fields[j], and extra fields
                // are ignored. A blank line passes only in a one-column file.
                string[] fields = lines[i].Split('^');

                for (int j = 0; j < columnNames.Length; j++)
                {
                    dr[j] = fields[j].Trim();
                }
                ds.Rows.Add(dr);
            }

            return ds;
        }

        /// <summary>
        /// 删除Temp中的指定文件
        /// </summary>
        public static void DeleteTemp(string fileName)
        {
            if (File.Exists("temp/" + fileName + ".txt "))
            {
                File.Delete("temp/" + fileName + ".txt ");
            }
        }

        /// <summary>
        /// 判断temp中的文件是否存在
        /// </summary>
        /// <param name="fileName">temp中存储的文件名</param>
        public static bool isFileExists(string fileName)
        {
            return File.Exists("temp/" + fileName + ".txt ");
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        public static void WriteErrorMsg(string msg, bool isServer = false)
        {
            // Without isServer the log sits beside the executable; with it the folder is mapped
            // from the web application root, which needs a current HTTP request.
            string fileName = Application.StartupPath + "/ErrorLog/";
            if (isServer)
            {
                fileName = System.Web.HttpContext.Current.Server.MapPath("~/ErrorLog/");
            }
            if (!Directory.Exists(fileName))
            {
                Directory.CreateDirectory(fileName);
            }
            // There is one file per local calendar day, so all of a day's messages append to the
            // same file.
            fileName = fileName + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            FileStream fs = null;
            if (!File.Exists(fileName))
            {
                fs = File.Create(fileName);
            }
            else
            {
                fs = new FileStream(fileName, FileMode.Append);
            }
            StreamWriter sw = new StreamWriter(fs);
            sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss====") + msg);
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// 移动 temp文件到Errortemp文件
        /// </summary>
        public static void MoveFile(string fileName)
        {
            // The old copy is deleted first because File.Move does not overwrite. Errortemp must
            // exist and the temp file must be present, or File.Move throws.
            string tempPath = "temp/" + fileName + ".txt ";
            string errorPath = "Errortemp/" + fileName + ".txt ";
            if (File.Exists(errorPath))
            {
                File.Delete(errorPath);
            }
            File.Move(tempPath, errorPath);
        }

        /// <summary>
        /// 字符串过滤
        /// </summary>
        public static string StringFilters(string input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return input;
            }
            
            // Each step works on the previous step's output. The replacements insert full-width
            // look-alike letters, so later patterns such as "script" do not match text that an
            // earlier step wrote.
            input = input.Replace("&#", "&＃");
            input = System.Text.RegularExpressions.Regex.Replace(input, "javascript:", "Jaｖasｃript:", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "vbscript:", "Vbscｒiｐt:", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "j *a *v *a *s *c *r *i *p *t:", "Jaｖasｃript:", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, @"/\*[\s\S]*\*/", "<!-- code -->", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "expression", "ｅxpreｓsiｏn", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "<[\u0020]*style[^>]*>", "S:yle", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "<[^>]*object[^>]*>", "objec&$58", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // A whole tag holding a space, then "on" plus 3 to 20 letters, then =, such as an
            // onclick attribute, is replaced by the text Js Event.
            input = System.Text.RegularExpressions.Regex.Replace(input, "<[^>]*[\u0020]+on[A-Za-z]{3,20}[\u0020]*=[\u0020]*[^>]*>", "Js Event", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            
            input = input.Replace("'", "＇");

            // These ignore case and match inside words, so "information" becomes "inｆormation".
            input = System.Text.RegularExpressions.Regex.Replace(input, "script", "Sｃript", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "frame", "ｆrame", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "form", "ｆorm", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            input = System.Text.RegularExpressions.Regex.Replace(input, "meta", "ｍeta", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return input;
        }
    }
}

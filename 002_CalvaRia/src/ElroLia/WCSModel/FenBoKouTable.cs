/*
 * SqlSugar row for a sorting outlet, keyed by Fht, with Fbk, a sequence number and a remark.
 */
using SqlSugar;
namespace ElroLia.WCSModel
{
    public class FenBoKouTable
    {
        public string Fbk { get; set; }
        [SugarColumn(IsPrimaryKey = true)]
        public string Fht { get; set; }
        public int XuHao { get; set; }
        public string Remark { get; set; }
    }
}

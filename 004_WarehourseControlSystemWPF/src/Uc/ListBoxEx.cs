/*
 * A ListBox subclass whose static constructor makes WPF look up its theme style under ListBoxEx.
 */
using System.Windows;
using System.Windows.Controls;

namespace WarehourseControlSystemWPF.Uc
{
    public class ListBoxEx : ListBox
    {
        static ListBoxEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBoxEx),
                new FrameworkPropertyMetadata(typeof(ListBoxEx)));
        }
    }
}

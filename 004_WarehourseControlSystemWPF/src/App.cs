/*
 * Builds the WPF main window entirely in code and binds each element to a MainWindwosViewModel set
 * as its DataContext. Paths such as "cmdStart", "FenBoList" or "viewSizeModel.FenboHeight" must
 * therefore match that view model's property names. Main creates the App and runs the window. The
 * window has a top bar of text and command buttons with a pop-up settings menu, a log list docked
 * at the bottom, and a grid of scanner panels filling the rest. All bindings go through Bound,
 * which makes only the settings toggle and the pop-up's open state two-way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using WarehourseControlSystemWPF.ViewModel;

namespace WarehourseControlSystemWPF
{
    /// <summary>
    /// 程序入口：主窗口在代码中搭建（不用XAML），绑定 MainWindwosViewModel 的命令和列表
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// WPF needs its UI thread to run in a single-threaded apartment, so Main carries
        /// STAThread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run(new MainWindow());
        }
    }

    /// <summary>
    /// 主窗口：标题栏（状态、时间、启停、设置弹出框），中间五类扫码器面板（布局取 viewSizeModel），底部消息列表
    /// </summary>
    public class MainWindow : Window
    {
        public MainWindow()
        {
            Title = "星云WCS仓储控制程序";
            Width = 1366;
            Height = 768;
            // The DataContext is set before any child exists; every binding below inherits it
            // through the element tree.
            DataContext = new MainWindwosViewModel();

            // A DockPanel lets its last child fill the remaining space, so the grid must be added
            // after the top bar and the log list.
            DockPanel root = new DockPanel();
            Content = root;

            //标题栏
            StackPanel top = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(top, Dock.Top);
            root.Children.Add(top);
            top.Children.Add(Bound(new TextBlock { Width = 300 }, TextBlock.TextProperty, "Title"));
            top.Children.Add(Bound(new TextBlock { Width = 100 }, TextBlock.TextProperty, "NowTimeShow"));
            top.Children.Add(CmdButton("启动", "cmdStart"));
            top.Children.Add(CmdButton("停止", "cmdStop"));
            ToggleButton setting = new ToggleButton { Content = "设置" };
            top.Children.Add(Bound(setting, ToggleButton.IsCheckedProperty, "ProupIsOpen"));
            top.Children.Add(CmdButton("退出", "cmdExit"));

            StackPanel menu = new StackPanel();
            menu.Children.Add(CmdButton("任务数据库连接设置", "cmdRenWu"));
            menu.Children.Add(CmdButton("WCS数据库连接设置", "cmdWCS"));
            menu.Children.Add(CmdButton("注册设置", "cmdRegister"));
            menu.Children.Add(CmdButton("扫码器监控设置", "cmdSaoMaJksz"));
            menu.Children.Add(CmdButton("作业相关设置", "cmdWork"));
            menu.Children.Add(CmdButton("控制器设置", "cmdController"));
            menu.Children.Add(CmdButton("扫码器配置", "cmdSaoMaQ"));
            menu.Children.Add(CmdButton("反馈口映射", "cmdYingShe"));
            menu.Children.Add(CmdButton("预警监控设置", "cmdYjjk"));
            menu.Children.Add(CmdButton("反馈台参数", "cmdFht"));
            menu.Children.Add(CmdButton("手动发送", "cmdSdShd"));
            menu.Children.Add(CmdButton("手动读取", "cmdRead"));
            // With StaysOpen false, a click outside closes the pop-up. The two-way binding then
            // writes false to ProupIsOpen, which also unchecks the settings toggle.
            Popup popup = new Popup { PlacementTarget = setting, StaysOpen = false, Child = new Border { Child = menu } };
            Bound(popup, Popup.IsOpenProperty, "ProupIsOpen");
            top.Children.Add(popup);

            //消息列表
            ListBox log = new ListBox { Height = 120, DisplayMemberPath = "Msg" };
            DockPanel.SetDock(log, Dock.Bottom);
            root.Children.Add(Bound(log, ItemsControl.ItemsSourceProperty, "logSource"));

            //扫码器面板：左分拨，右入库，中间派箱、复核、集货
            Grid grid = new Grid();
            root.Children.Add(grid);
            // Three equal-width columns and four auto-height rows; each panel's own bound Height
            // or Width decides how much room it takes.
            for (int i = 0; i < 3; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (int i = 0; i < 4; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            // Panel takes column then row: 分拨 at column 0, 入库 at column 2, 派箱 in the middle
            // column, all in row 0.
            grid.Children.Add(Panel("分拨", "FenBoList", 0, 0, FrameworkElement.HeightProperty, "viewSizeModel.FenboHeight"));
            grid.Children.Add(Panel("入库", "RuKuList", 2, 0, FrameworkElement.HeightProperty, "viewSizeModel.RukuHeight"));
            grid.Children.Add(Panel("派箱", "PaiXList", 1, 0, FrameworkElement.HeightProperty, "viewSizeModel.PaixHeight"));
            // 复核 and 集货 start at column 1, rows 2 and 3. Placed then binds Column, Row and
            // ColumnSpan to viewSizeModel, and those bindings replace these start values.
            grid.Children.Add(Placed(Panel("复核", "FuHeList", 1, 2, FrameworkElement.WidthProperty, "viewSizeModel.FuheWidth"), "Fuhe"));
            grid.Children.Add(Placed(Panel("集货", "JiHuoList", 1, 3, FrameworkElement.WidthProperty, "viewSizeModel.JihuoWidth"), "Jihuo"));
        }

        private static T Bound<T>(T element, DependencyProperty property, string path) where T : FrameworkElement
        {
            //设置弹出框的开关要写回 ProupIsOpen
            bool twoWay = property == ToggleButton.IsCheckedProperty || property == Popup.IsOpenProperty;
            element.SetBinding(property, new Binding(path) { Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay });
            return element;
        }

        private static Button CmdButton(string text, string command)
        {
            return Bound(new Button { Content = text, Margin = new Thickness(2) }, ButtonBase.CommandProperty, command);
        }

        /// <summary>
        /// 一类扫码器的面板：编号、条码、提示、时间
        /// </summary>
        private static GroupBox Panel(string header, string list, int column, int row, DependencyProperty size, string sizePath)
        {
            // The item template is built from a factory, so every list item shows the same four
            // bound fields.
            ListBox box = new ListBox { ItemTemplate = new DataTemplate { VisualTree = ItemTemplate() } };
            Bound(box, ItemsControl.ItemsSourceProperty, list);
            GroupBox group = new GroupBox { Header = header, Content = box };
            Grid.SetColumn(group, column);
            Grid.SetRow(group, row);
            // The size property is Height for the top-row panels and Width for the two middle
            // panels.
            return Bound(group, size, sizePath);
        }

        private static GroupBox Placed(GroupBox group, string name)
        {
            Bound(group, Grid.ColumnProperty, "viewSizeModel." + name + "Column");
            Bound(group, Grid.RowProperty, "viewSizeModel." + name + "Row");
            return Bound(group, Grid.ColumnSpanProperty, "viewSizeModel." + name + "ColumnSpan");
        }

        private static FrameworkElementFactory ItemTemplate()
        {
            FrameworkElementFactory line = new FrameworkElementFactory(typeof(StackPanel));
            line.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // The fields appear in this order, each with an 8-pixel right margin.
            foreach (string path in new[] { "Bh", "Tiaoma", "Tips", "SaoMaTime" })
            {
                FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetBinding(TextBlock.TextProperty, new Binding(path));
                text.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 8, 0));
                line.AppendChild(text);
            }
            return line;
        }
    }
}

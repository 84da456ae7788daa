/*
 * Edits the judgments and actions of the connector held in the DataContext. Each DataContext
 * change enables the control only for a Sound_Connector and rebinds both list boxes. Add and edit
 * open a modal window that gets the connector as DataContext and the chosen item as Tag, or null
 * for a new one. After each window closes and after each delete, the lists are rebound to the
 * connector's collections.
 */
using DorteLor._80XX;
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.newSound
{
    /// <summary>
    /// 连接线设置：类型、顺序，以及判断和动作的列表。添加和修改打开 DXJudgmentWindow / DXActionWindow，
    /// 窗口的 DataContext 为连接线，Tag 为要修改的项目（添加时为 null）
    /// </summary>
    public partial class DXConnecterConfigurationControl : UserControl
    {
        public DXConnecterConfigurationControl()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // 只有选中了连接线才可编辑
            this.IsEnabled = this.DataContext is Sound_Connector;
            RefreshLists();
        }

        private void RefreshLists()
        {
            Sound_Connector connector = this.DataContext as Sound_Connector;
            // With no connector, both lists get null and show nothing.
            JudgmentListBox.ItemsSource = connector?.Judgments;
            ActionListBox.ItemsSource = connector?.Actions;
        }

        private void ShowEditWindow(Window window, object item)
        {
            window.DataContext = this.DataContext;
            window.Tag = item;
            // Owner ties the dialog to the window that hosts this control; GetWindow returns null
            // when the control is not inside a window.
            window.Owner = Window.GetWindow(this);
            window.ShowDialog();
            // Rebinds whatever the dialog returned, so the lists read the connector's collections
            // again after editing.
            RefreshLists();
        }

        private void AddJudgment_Click(object sender, RoutedEventArgs e)
        {
            ShowEditWindow(new DXJudgmentWindow(), null);
        }

        private void EditJudgment_Click(object sender, RoutedEventArgs e)
        {
            if (JudgmentListBox.SelectedItem == null) return;
            ShowEditWindow(new DXJudgmentWindow(), JudgmentListBox.SelectedItem);
        }

        /// <summary>
        /// With no selection nothing is deleted, but Changed() is still called on the connector.
        /// </summary>
        private void DeleteJudgment_Click(object sender, RoutedEventArgs e)
        {
            (JudgmentListBox.SelectedItem as Sound_Judgment)?.Delete();
            (this.DataContext as Sound_Connector)?.Changed();
            RefreshLists();
        }

        private void AddAction_Click(object sender, RoutedEventArgs e)
        {
            ShowEditWindow(new DXActionWindow(), null);
        }

        private void EditAction_Click(object sender, RoutedEventArgs e)
        {
            if (ActionListBox.SelectedItem == null) return;
            ShowEditWindow(new DXActionWindow(), ActionListBox.SelectedItem);
        }

        private void DeleteAction_Click(object sender, RoutedEventArgs e)
        {
            (ActionListBox.SelectedItem as Sound_Action)?.Delete();
            (this.DataContext as Sound_Connector)?.Changed();
            RefreshLists();
        }
    }
}

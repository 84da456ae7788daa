/*
 * Lets the user pick a value for the Random_CV given as DataContext: the clicked button's TabIndex
 * becomes CV_Value, then the window closes.
 */
using DorteLor._53XX;
using System;
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.newSound;
/// <summary>
/// DXSelectFunctionWindow.xaml 的交互逻辑
/// </summary>
public partial class DXSelectFunctionWindow : Window
{
    public DXSelectFunctionWindow()
    {
        InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        Random_CV m = (Random_CV)DataContext;
        Button d = (Button)sender;
        // Convert.ToByte throws if a button's TabIndex lies outside 0 to 255.
        m.CV_Value = Convert.ToByte(d.TabIndex);
        this.Close();
    }
}

/*
 * Shows the low eight bits of an integer as eight check boxes and rebuilds the integer from those
 * boxes when one is clicked. Data is a dependency property whose change callback sets each box
 * from one bit. The click handler adds up the values of the checked boxes and writes the sum back
 * to Data, which runs the callback again with matching bits. Bits above 0x80 are neither shown nor
 * kept: with Data = 300 (0x12C), the boxes for 4, 8 and 32 are checked, and one click on box 1
 * sets Data to 45.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorviRo.CV_Views
{
    /// <summary>
    /// DXBinaryCheckControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DXBinaryCheckControl : UserControl
    {
        /// <summary>
        /// Registered with a default of 0, so every box starts unchecked, and with DataChanged as
        /// the callback that keeps the boxes in step with each new value.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(int), typeof(DXBinaryCheckControl),
                                        new PropertyMetadata(0, DataChanged));
        public int Data
        {
            get { return (int)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        public DXBinaryCheckControl()
        {
            InitializeComponent();
        }
        private static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and gets the owner only as a DependencyObject, so it casts
            // back to reach this instance's check boxes.
            DXBinaryCheckControl dBinaryCheck = d as DXBinaryCheckControl;
            if (dBinaryCheck != null)
            {
                int oldvalue = (int)e.OldValue;
                int newvalue = (int)e.NewValue;

                // When the old and new values are equal, the boxes are left as they are.
                if (oldvalue != newvalue)
                {
                    //      0000 0000
                    // and  0000 0001 = 0000 0001 * 1
                    // and  0000 0010 = 0000 0010 * 2
                    // and  0000 0100 = 0000 0100 * 4
                    // and  0000 1000 = 0000 1000 * 8
                    // and  0001 0000 = 0001 0000 * 16
                    // and  0010 0000 = 0010 0000 * 32
                    // and  0100 0000 = 0100 0000 * 64
                    // and  1000 0000 = 1000 0000 * 128
                    /// <summary>
                    /// 1bit (0x1)
                    /// </summary>
                    dBinaryCheck.CheckBox1.IsChecked = (newvalue & 0x1) > 0;
                    /// <summary>
                    /// 2bit (0x2)
                    /// </summary>
                    dBinaryCheck.CheckBox2.IsChecked = (newvalue & 0x2) > 0;
                    /// <summary>
                    /// 3bit (0x4)
                    /// </summary>
                    dBinaryCheck.CheckBox4.IsChecked = (newvalue & 0x4) > 0;
                    /// <summary>
                    /// 4bit (0x8)
                    /// </summary>
                    dBinaryCheck.CheckBox8.IsChecked = (newvalue & 0x8) > 0;
                    /// <summary>
                    /// 5bit (0x10)
                    /// </summary>
                    dBinaryCheck.CheckBox16.IsChecked = (newvalue & 0x10) > 0;
                    /// <summary>
                    /// 6bit (0x20)
                    /// </summary>
                    dBinaryCheck.CheckBox32.IsChecked = (newvalue & 0x20) > 0;
                    /// <summary>
                    /// 7bit (0x40)
                    /// </summary>
                    dBinaryCheck.CheckBox64.IsChecked = (newvalue & 0x40) > 0;
                    /// <summary>
                    /// 8bit (0x80)
                    /// </summary>
                    dBinaryCheck.CheckBox128.IsChecked = (newvalue & 0x80) > 0;
                }
            }
        }
        /// <summary>
        /// Rebuilds Data from the current state of all eight boxes, not only the clicked one.
        /// IsChecked.Value requires each box to hold true or false, since a null state would throw.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // チェックボックスの各ビットに対して計算する用
            ushort checkData = 0;
            if (this.CheckBox1.IsChecked.Value) { checkData += 0x1; }
            if (this.CheckBox2.IsChecked.Value) { checkData += 0x2; }
            if (this.CheckBox4.IsChecked.Value) { checkData += 0x4; }
            if (this.CheckBox8.IsChecked.Value) { checkData += 0x8; }
            if (this.CheckBox16.IsChecked.Value) { checkData += 0x10; }
            if (this.CheckBox32.IsChecked.Value) { checkData += 0x20; }
            if (this.CheckBox64.IsChecked.Value) { checkData += 0x40; }
            if (this.CheckBox128.IsChecked.Value) { checkData += 0x80; }

            // The sum is at most 255 and widens from ushort to int. Setting Data runs DataChanged,
            // which writes the same states back to the boxes.
            this.Data = checkData;
        }
    }
}

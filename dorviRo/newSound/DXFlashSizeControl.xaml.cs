/*
 * Shows how much of a flash capacity is used, with a progress bar and text for capacity, used,
 * free and percentage, all driven by two double-valued dependency properties. A change to MaxSize
 * sets the bar maximum and capacity text, then refreshes the other views. A change to CurrentSize
 * refreshes only the used, free, bar value and percentage views. Byte counts become text through
 * FormatByteSize, which picks MB, KB or bytes by magnitude.
 */
using System;
using System.Windows;

namespace dorviRo.newSound
{
    /// <summary>
    /// Interaction logic for DXFlashSizeControl.xaml
    /// </summary>
    public partial class DXFlashSizeControl
    {
        /// <summary>
        /// Binary units are used: 1024 bytes per KB and 1048576 (1024 × 1024) per MB.
        /// </summary>
        private const int Kb = 1024;
        private const int Mb = 1048576;
        public DXFlashSizeControl()
        {
            InitializeComponent();
        }
       
        public string FormatByteSize(double bytes)
        {
            string result;
            // Picks the largest unit whose quotient is at least 1 and rounds it to two decimals.
            // For example, 1536 gives 1536/1024 = 1.5, so "1.5KB"; 3145728 gives "3MB"; 500 gives
            // "500Byte".
            if (bytes / Mb >= 1.00)
                result = Math.Round(bytes / Mb, 2) + "MB";
            else if (bytes / Kb >= 1.00)
                result = Math.Round(bytes / Kb, 2) + "KB";
            else
                result = bytes + "Byte";
            return result;
        }

        public static readonly DependencyProperty MaxSizeProperty;
        public static readonly DependencyProperty CurrentSizeProperty;

        static DXFlashSizeControl()
        {
            MaxSizeProperty = DependencyProperty.Register("MaxSize", typeof(double), typeof(DXFlashSizeControl), new PropertyMetadata(0.0, MaxSizeChanged));
            CurrentSizeProperty = DependencyProperty.Register("CurrentSize", typeof(double), typeof(DXFlashSizeControl), new PropertyMetadata(0.0, CurrentSizeChanged));
        }

        /// <summary>
        /// The bar maximum and capacity text refresh here, and with them free and percentage,
        /// which also depend on the capacity.
        /// </summary>
        private static void MaxSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DXFlashSizeControl;
            if (control == null) return;
            var oldSize = (double)e.OldValue;
            var newSize = (double)e.NewValue;

            // Equal old and new values return here before any view is touched.
            if (oldSize == newSize) return;

            control.ProgressView.Maximum = newSize;
            control.MaxTextBox.Text = control.FormatByteSize(newSize);
            control.updateSoundSizeView();
        }

        public double MaxSize
        {
            get => (double)GetValue(MaxSizeProperty);
            set => SetValue(MaxSizeProperty, value);
        }

        private static void CurrentSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DXFlashSizeControl;
            if (control == null) return;
            var oldSize = (double)e.OldValue;
            var newSize = (double)e.NewValue;

            if (oldSize == newSize) return;
            control.updateSoundSizeView();
        }

        public double CurrentSize
        {
            get => (double)GetValue(CurrentSizeProperty);
            set => SetValue(CurrentSizeProperty, value);
        }


        private void updateSoundSizeView()
        {
            double free = MaxSize - CurrentSize;
            CurrentTextBox.Text = FormatByteSize(CurrentSize);
            FreeTextBox.Text = FormatByteSize(free);
            ProgressView.Value = CurrentSize;
            // The P2 format multiplies the ratio by 100 and shows two decimals with the culture's
            // percent sign, so 512 of 1024 shows as 50.00 %. With MaxSize at its default of 0, the
            // double division yields infinity or NaN instead of throwing.
            string text = String.Format("{0:P2}", (CurrentSize / MaxSize));
            ProportionTextBlock.Text = text;
        }

    }
}

/*
 * A WPF user control that holds an integer Value kept between MinValue and MaxValue, shows it in
 * CountTextBox, and lets it change through two step buttons, typing, pasting or text the host
 * writes into the box. A click steps by one. Holding the left button for a second starts a
 * background thread that steps every 50 ms through the Dispatcher until release. Every change to
 * the Value dependency property rewrites the box through ValueChanged and UpdateText, and typed or
 * pasted input passes CheckNumber before it is stored. The UI thread and the worker threads share
 * CurrentBtn, IsLeftMouseDown, EntryTouch and th.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace dorviRo.View
{
    /// <summary>
    /// DXNumberUpDown.xaml 的交互逻辑
    /// </summary>
    public partial class DXNumberUpDown : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the new Value as data and a null message after a button step, an accepted
        /// keystroke or an accepted paste; changes that arrive through TextChanged or a binding do
        /// not raise it.
        /// </summary>
        public event CallBackEvent NumberChangedEvent;
        public event CallBackEventHandler NumberEditCompletedEvent;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Executed with a null parameter when the box loses focus outside a mouse press, and only
        /// if CanExecute(null) returns true.
        /// </summary>
        public static readonly DependencyProperty ValueChangedCommandProperty = DependencyProperty.Register(
                "ValueChangedCommand", typeof(ICommand), typeof(DXNumberUpDown), new PropertyMetadata(null));
        public ICommand ValueChangedCommand
        {
            get { return (ICommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }
        /// <summary>
        /// 最大值
        /// </summary>
        public int MaxValue { get; set; } = 255;
        public DXNumberUpDown()
        {
            InitializeComponent();
            // Value starts at 0 without a change callback, so the box is filled here.
            UpdateText();
        }
        /// <summary>
        /// value数值改变处理
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for each effective change of ValueProperty, whether it comes from the Value
            // setter or a binding, so the box is rewritten to the stored number.
            var c = d as DXNumberUpDown;
            if (c != null)
            {
                c.UpdateText();
            }
        }
        /// <summary>
        /// 数值
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(DXNumberUpDown), new PropertyMetadata(0, ValueChanged));
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            // PropertyChanged fires only when code writes through this setter; a binding that sets
            // the dependency property directly reaches ValueChanged but not this line.
            set { SetValue(ValueProperty, value); OnPropertyChanged("Value"); }
        }
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int MinValue { get;  set; } = 0;
        /// <summary>
        /// Set on a left press and cleared on release; the delay thread reads it after one second,
        /// and LostFocus holds back the completion notices while it is set.
        /// </summary>
        private bool IsLeftMouseDown = false;
        /// <summary>
        /// Keeps the repeat loop of a long press running; clearing it ends the loop after the
        /// current 50 ms sleep.
        /// </summary>
        private bool EntryTouch = false;
        /// <summary>
        /// Holds the one worker thread, either the one-second delay or the repeat loop; each new
        /// start aborts the previous one if it is still running or sleeping.
        /// </summary>
        private Thread th;
        /// <summary>
        /// 控制增减的按钮
        /// </summary>
        private Button CurrentBtn;

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CurrentBtn = sender as Button;
            // A button with TabIndex 0 increments and any other TabIndex decrements;
            // LongPressUpdate uses the same rule.
            if (CurrentBtn.TabIndex == 0)
            {
                AddValue();
            }
            else
            {
                CutValue();
            }
            this.CountTextBox.Focus();
            // Puts the caret after the last digit, so Value 42 leaves the caret at index 2.
            this.CountTextBox.CaretIndex = Value.ToString().Length;
        }
        /// <summary>
        /// 增加value
        /// </summary>
        private void AddValue()
        {
            // At the bound nothing changes and no event fires; with the default MaxValue of 255 a
            // step from 255 is ignored.
            if (Value < this.MaxValue)
            {
                Value++;
                NumberChangedEvent?.Invoke(Value, null);
               
            }
        }
        /// <summary>
        /// 减少value
        /// </summary>
        private void CutValue()
        {
            // Mirrors AddValue at the lower bound, so at MinValue no step happens and no event
            // fires.
            if (Value > this.MinValue)
            {
                Value--;
                NumberChangedEvent?.Invoke(Value, null);
            }
        }
        /// <summary>
        /// 长按更新value
        /// </summary>
        private void LongPressUpdate()
        {
            // CurrentBtn here was recorded by the mouse-down that started the one-second delay.
            if (CurrentBtn.TabIndex == 0)
            {
                LongPressAddAction();
            }
            else
            {
                LongPressCutAction();
            }
        }
        private delegate void UiAction();
        /// <summary>
        /// 更新textbox
        /// </summary>
        private void UpdateText()
        {
            // Writing Text raises CountTextBox_TextChanged, which parses the same number and
            // leaves Value alone because it already matches.
            CountTextBox.Text = Value.ToString();
            if (this.IsEnabled)
            {
                this.CountTextBox.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the box's layout space while the control is disabled.
                this.CountTextBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 长按增加控件
        /// </summary>
        private void LongPressAddAction()
        {
            if (th != null)
            {
                if (th.ThreadState == ThreadState.Running || th.ThreadState == ThreadState.WaitSleepJoin)
                {
                    th.Abort();
                }
            }
            // The loop calls AddValue on the UI thread through a blocking Dispatcher.Invoke about
            // twenty times a second; it keeps running at MaxValue, where each call does nothing.
            th = new Thread(() =>
            {
                while (EntryTouch)
                {
                    Thread.Sleep(50);
                    this.Dispatcher.Invoke(new UiAction(AddValue));
                }
            });
            th.Start();
        }

        /// <summary>
        /// 长按减少控件
        /// </summary>
        private void LongPressCutAction()
        {
            if (th != null)
            {
                if (th.ThreadState == ThreadState.Running || th.ThreadState == ThreadState.WaitSleepJoin)
                {
                    th.Abort();
                }
            }
            // Same loop as LongPressAddAction but stepping down through CutValue.
            th = new Thread(() =>
            {
                while (EntryTouch)
                {
                    Thread.Sleep(50);
                    this.Dispatcher.Invoke(new UiAction(CutValue));
                }
            });
            th.Start();
        }
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The button is recorded now because the long press only learns its direction after
            // the delay.
            CurrentBtn = sender as Button;
            IsLeftMouseDown = true;
            //线程启动 1S延时
            if (th != null)
            {
                if (th.ThreadState == ThreadState.Running || th.ThreadState == ThreadState.WaitSleepJoin)
                {
                    th.Abort();
                }
            }
            // After 1000 ms, if the button is still held, this thread sets EntryTouch and hands
            // off to LongPressUpdate on the UI thread, which replaces th with the repeat thread.
            th = new Thread(() =>
            {
                Thread.Sleep(1000);
                if (IsLeftMouseDown)
                {
                    EntryTouch = true;
                    this.Dispatcher.Invoke(new UiAction(LongPressUpdate));
                }
                else
                {
                    EntryTouch = false;
                }
            });
            th.Start();
        }
        /// <summary>
        /// 鼠标左键释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
            // Clearing both flags ends a running repeat loop and makes a pending delay thread skip
            // the long press.
            EntryTouch = false;
            IsLeftMouseDown = false;
        }

        /// <summary>
        /// 单键松开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VolumeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Builds the text the box would hold after this input: with no selection the
            // characters are appended at the end whatever the caret position, otherwise they
            // replace the selection; text 12 with 2 selected and input 5 gives 15.
            string input = CountTextBox.SelectedText.Length <= 0 ? CountTextBox.Text + e.Text : CountTextBox.Text.Remove(CountTextBox.SelectionStart, CountTextBox.SelectionLength).Insert(CountTextBox.SelectionStart, e.Text);
            bool accept = CheckNumber(input);
            // The TextBox never inserts the input itself; accepted text reaches the box through
            // Value and UpdateText, and rejected text leaves it unchanged. With MaxValue 255 and
            // text 25, typing 6 gives 256 and is dropped, typing 5 gives 255.
            e.Handled = true;
            if (accept)
            {
                Value = Convert.ToInt32(input);
                CountTextBox.CaretIndex = input.Length;
                NumberChangedEvent?.Invoke(Value, null);
            }
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs UpdateText so the box shows or hides with the control's enabled state.
            UpdateText();
        }

        /// <summary>
        /// 检查数字
        /// </summary>
        /// <param name="numberStr"></param>
        /// <returns></returns>
        private bool CheckNumber(string numberStr)
        {
            // Any character other than a digit rejects the string, so minus signs and spaces fail;
            // an empty string or a number too large for int fails TryParse below.
            Regex rg = new Regex(@"[^0-9]+");
            if (rg.IsMatch(numberStr))
            {
                return false;
            }
            int count;
            if (!int.TryParse(numberStr, out count))
            {
                return false;
            }
            // Both bounds are inclusive.
            if (count > MaxValue || count < MinValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// TextBox粘贴事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data is checked; pastes of other formats are left to the TextBox.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string pasteText = (string)e.DataObject.GetData(typeof(String));
                // The pasted text is checked alone, not merged with the current text or selection,
                // so pasting 12 replaces whatever is shown with 12.
                bool accept = CheckNumber(pasteText);
                if (!accept)
                {
                    e.CancelCommand();
                    return;
                }
                this.Value = int.Parse(pasteText);
                CountTextBox.CaretIndex = pasteText.Length;
                NumberChangedEvent?.Invoke(Value, null);
                // The box already shows Value, so the paste itself must not insert the text again.
                e.CancelCommand();
            }
        }
        /// <summary>
        /// 文本改变时同步 value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Hosts show a number by writing CountTextBox.Text, so Value follows whole-number text
            // and the buttons step from the number shown. Text that already matches Value, such as
            // UpdateText writes, changes nothing.
            int count;
            if (int.TryParse(CountTextBox.Text, out count) && count != Value)
            {
                Value = count;
            }
        }
        /// <summary>
        /// 键盘输入完成处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CountTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Skipped while the left button is held, so focus moving to a step button during a
            // press sends no completion notice.
            if (!IsLeftMouseDown)
            {
                // Passes the text box, true, the current Value and a null message.
                NumberEditCompletedEvent?.Invoke(sender, true, Value, null);
                if (ValueChangedCommand != null && ValueChangedCommand.CanExecute(null))
                {
                    ValueChangedCommand.Execute(null);
                }
            }          
        }
    }
 }

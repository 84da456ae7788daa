/*
 * Code-behind for a sound configuration panel that does no playback itself: it turns slot clicks,
 * file drops, context-menu choices and text edits into events for subscribers. The slots are
 * toggle buttons whose content is a sound name and whose TabIndex is used as the slot index. The
 * LastItem field is the state the handlers share: a left click or right-button release records the
 * slot last touched and unchecks the previous one, and the context-menu handler later acts on that
 * recorded slot. Numeric text boxes accept digits only and are clamped to 0–255 before their text
 * is passed on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXMotoSoundConfigView.xaml の相互作用ロジック
    /// </summary>
    public partial class DXMotoSoundConfigView : DXBaseView
    {
        /// <summary>
        /// ドラッグ時のイベントデリゲートの定義
        /// </summary>
        public event DragCallBackEvent DragEvent;

        /// <summary>
        /// 再生ボタンのイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent PlayEvent;

        /// <summary>
        /// サウンド区間再生のイベントデリゲートの定義
        /// </summary>
        public event PlayCallBackEvent SectionPlayEvent;

        /// <summary>
        /// サウンド再生停止のイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent StopEvent;

        /// <summary>
        /// 削除のイベントデリゲートの定義
        /// </summary>
        public event ItemIndexCallBackEvent DeleteEvent;

        /// <summary>
        /// 上テキスト変更のイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent TopTextChangedEvent;

        /// <summary>
        /// 左テキスト変更のイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent LeftTextChangedEvent;

        /// <summary>
        /// 右テキスト変更のイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent RightTextChangedEvent;

        /// <summary>
        /// 下テキスト変更のイベントデリゲートの定義
        /// </summary>
        public event CallBackEvent BottomTextChangedEvent;

        /// <summary>
        /// ラストアイテムフィールド
        /// </summary>
        System.Windows.Controls.Primitives.ToggleButton LastItem;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DXMotoSoundConfigView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// ボタンアイテムプレビュー右ボタンアップイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Runs on release of the right button, before the context menu acts, so that menu
            // commands apply to the slot just right-clicked. The previous slot is unchecked, but
            // the clicked slot's own checked state is left alone.
            System.Windows.Controls.Primitives.ToggleButton Sender = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (LastItem != null && LastItem != Sender)
            {
                LastItem.IsChecked = false;
            }
            LastItem = Sender;
        }


        /// <summary>
        /// アイテムクリックイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Click(object sender, RoutedEventArgs e)
        {

            // The toggle button has already flipped its own IsChecked. This handler unchecks the
            // previously recorded slot so it does not stay checked alongside the new one.
            System.Windows.Controls.Primitives.ToggleButton Sender = sender as System.Windows.Controls.Primitives.ToggleButton;

            if (LastItem != null)
            {
                if (LastItem != Sender)
                {
                    LastItem.IsChecked = false;
                }

                LastItem = null;
            }

            LastItem = Sender;

        }

        private void item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            System.Windows.Controls.Primitives.ToggleButton Sender = sender as System.Windows.Controls.Primitives.ToggleButton;

            // An empty slot has empty content text, so a double-click on it raises nothing.
            if (Sender.Content.ToString().Length <= 0 || Sender.Content.ToString() == "")
            {
                return;
            }
            // The sound name (the button content) goes to subscribers. No second argument is
            // needed for a plain play.
            this.PlayEvent?.Invoke(Sender.Content, null);

        }

        /// <summary>
        /// サウンド再生ボタンクリックイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Relies on LastItem having been set by an earlier click or right-button release on a
            // slot. The menu item's TabIndex picks the action: 0 plays, 1 stops, and any other
            // value deletes.
            System.Windows.Controls.MenuItem Sender = sender as System.Windows.Controls.MenuItem;

            if (this.LastItem.Content.ToString().Length <= 0 || this.LastItem.Content.ToString() == "")
            {
                return;
            }

            if (Sender.TabIndex == 0)
            {
                this.PlayEvent?.Invoke(this.LastItem.Content, null);
            }
            else if (Sender.TabIndex == 1)
            {
                this.StopEvent?.Invoke(this.LastItem.Content, null);
            }
            else
            {
                // Delete passes the slot index (the recorded button's TabIndex) rather than its
                // name. For example, a right-click on the slot with TabIndex 3 followed by the
                // delete entry raises DeleteEvent(3).
                this.DeleteEvent?.Invoke(this.LastItem.TabIndex);
            }

        }


        /// <summary>
        /// ドロップイベントハンドラー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Drop(object sender, DragEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton Sender = sender as System.Windows.Controls.Primitives.ToggleButton;


            // Hands subscribers whatever the FileDrop format yields for the dropped data, together
            // with the target slot's TabIndex, so they can assign the file to that slot.
            this.DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), Sender.TabIndex);

        }


       
        /// <summary>
        /// テキストボックス文字数チェック
        /// </summary>
        /// <param name="sender"></param>
        private string CheckText( object sender)
        {
            // Returns the text after normalising it in place. Empty or unparsable text becomes
            // "0", and anything above 255 becomes "255"; for example, "300" is rewritten to "255".
            System.Windows.Controls.TextBox Sender = sender as System.Windows.Controls.TextBox;

            // MaxLength 3 and the digit-only filter keep the text at no more than 999, so
            // the parse stays in range for typed input. Text that does not parse becomes "0".
            if (Sender.Text.Length > 0)
            {
                if (!int.TryParse(Sender.Text, out int value))
                {
                    Sender.Text = "0";
                }
                else if (value > 255)
                {
                    Sender.Text = "255";
                }
            }
            else
            {
                // Rewriting Text raises TextChanged again on the same box. The nested call finds
                // an in-range value and leaves it unchanged, so after a rewrite subscribers see
                // the final value from both calls.
                Sender.Text = "0";
            }
            return Sender.Text;

        }
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
             // Matches any run of non-digit characters. Marking the input handled cancels it, so
             // typing "a" is blocked and "7" goes through.
             Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void LeftTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // The four edge boxes share CheckText and differ only in which event receives the
            // normalised value.
            this.LeftTextChangedEvent?.Invoke(CheckText(sender), null);

        }

        private void TopTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            this.TopTextChangedEvent?.Invoke(CheckText(sender), null);
        }

        private void RightTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            this.RightTextChangedEvent?.Invoke(CheckText(sender), null);
        }

        private void BottomTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            this.BottomTextChangedEvent?.Invoke(CheckText(sender), null);
        }

        private void SoundPlaySection_Click(object sender, RoutedEventArgs e)
        {

            // These are parallel lists: index i of SoundName and SoundPlayCount describe the same
            // slot, kept in slot order 0 to 7.
            IList<string> SoundName = new List<string>();
            IList<int> SoundPlayCount = new List<int>();

            string Item0 = item0.Content.ToString();
            string Item1 = item1.Content.ToString();
            string Item2 = item2.Content.ToString();
            string Item3 = item3.Content.ToString();
            string Item4 = item4.Content.ToString();
            string Item5 = item5.Content.ToString();
            string Item6 = item6.Content.ToString();
            string Item7 = item7.Content.ToString();

            // A failed parse leaves the count at 0, and the filters below then skip that slot just
            // as they skip a zero count.
            int.TryParse(SoundCountView0.CountTextBox.Text, out int itemCount0);
            int.TryParse(SoundCountView1.CountTextBox.Text, out int itemCount1);
            int.TryParse(SoundCountView2.CountTextBox.Text, out int itemCount2);
            int.TryParse(SoundCountView3.CountTextBox.Text, out int itemCount3);
            int.TryParse(SoundCountView4.CountTextBox.Text, out int itemCount4);
            int.TryParse(SoundCountView5.CountTextBox.Text, out int itemCount5);
            int.TryParse(SoundCountView6.CountTextBox.Text, out int itemCount6);
            int.TryParse(SoundCountView7.CountTextBox.Text, out int itemCount7);

            // A slot is included only if it has a sound name and a play count of at least 1. For
            // example, slot 0 "a" with count 2, an empty slot 1, and slot 2 "b" with count text
            // "x" produce names ["a"] and counts [2].
            if (Item0 != "" && itemCount0 >= 1)
            {
                SoundName.Add(Item0);
                SoundPlayCount.Add(itemCount0);
            }

            if (Item1 != "" && itemCount1 >= 1)
            {
                SoundName.Add(Item1);
                SoundPlayCount.Add(itemCount1);
            }

            if (Item2 != "" && itemCount2 >= 1)
            {
                SoundName.Add(Item2);
                SoundPlayCount.Add(itemCount2);
            }

            if (Item3 != "" && itemCount3 >= 1)
            {
                SoundName.Add(Item3);
                SoundPlayCount.Add(itemCount3);
            }

            if (Item4 != "" && itemCount4 >= 1)
            {
                SoundName.Add(Item4);
                SoundPlayCount.Add(itemCount4);
            }

            if (Item5 != "" && itemCount5 >= 1)
            {
                SoundName.Add(Item5);
                SoundPlayCount.Add(itemCount5);
            }

            if (Item6 != "" && itemCount6 >= 1)
            {
                SoundName.Add(Item6);
                SoundPlayCount.Add(itemCount6);
            }

            if (Item7 != "" && itemCount7 >= 1)
            {
                SoundName.Add(Item7);
                SoundPlayCount.Add(itemCount7);
            }


            // Both lists always grow together, so this checks that at least one slot qualified.
            // When none qualifies, no event is raised.
            if (SoundName.Count > 0 && SoundPlayCount.Count > 0)
            {
                this.SectionPlayEvent?.Invoke(SoundName.ToArray(),SoundPlayCount.ToArray());
            }



        }

        private void SoundStopSection_Click(object sender, RoutedEventArgs e)
        {
            // Stops with null content, whereas the context menu's stop passes the selected slot's
            // name. Subscribers can use that null to tell the two apart.
            this.StopEvent?.Invoke(null, null);
        }
    }
}

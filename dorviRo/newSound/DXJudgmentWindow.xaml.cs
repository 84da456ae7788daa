/*
 * Edits one judgment of a connector: the register to test, a comparison operator and a parameter,
 * which is a fixed number, a bool or direction constant, or another register. The constructor
 * builds the choice lists once. Choosing a register swaps the parameter list and locks or unlocks
 * the other boxes, and the handlers recheck whether Save may be enabled. Window_Loaded fills the
 * boxes from the judgment in Tag, if there is one. Save then replaces that judgment, or adds a new
 * one, on the Sound_Connector held in DataContext.
 */
using DorteLor._80XX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace dorviRo.newSound
{
	/// <summary>
	/// DXJudgmentWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class DXJudgmentWindow : Window
	{
		// 正規表現クラス
		private System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[-+]?\d+$");
		// 判定切り替え先のディレクションリスト
		private List<object> DirectionList = new List<object>();
		// 判定切り替え先のブールリスト
		private List<object> BoolList = new List<object>();
		// 判定切り替え先のパラメータリスト
		private List<object> ParameterList = new List<object>();
		// 判定演算子リスト
		private List<object> OperationList = new List<object>();

        #region コンストラクタ、ロード処理
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DXJudgmentWindow()
		{
			// 初期化
			InitializeComponent();

			// 判定レジスタリスト
			List<object> RegisterList = new List<object>();
			// 判定レジスタリストの追加
			// Every register of the library can be judged; Jump (always true) comes first.
			RegistType[] judgedRegisters = System.Enum.GetValues(typeof(RegistType)).Cast<RegistType>()
				.OrderBy(r => r != RegistType.Jump).ToArray();
			// Each register becomes an anonymous Key/Value pair: Key is the converted display
			// text, or the enum name when the conversion returns an empty string, and Value is the
			// RegistType itself.
			for (int i = 0; i < judgedRegisters.Count(); i++)
			{
				var item = new
				{
					Key = DXConvert.ToRegister(judgedRegisters[i]) == "" ? judgedRegisters[i].ToString() : DXConvert.ToRegister(judgedRegisters[i]),
					Value = judgedRegisters[i]
				};
				RegisterList.Add(item);
			}
			// Nothing is selected at first, so the operator and parameter lists stay unset until a
			// register is picked here or in Window_Loaded.
			registerComboBox.ItemsSource = RegisterList;
			registerComboBox.SelectedIndex = -1;	// 初期値なし
			// ディレクションリストの追加
			DirectionList.Add(new { Key = DXConvert.ToDirection(ParameterDirection.Reverse), Value = ParameterDirection.Reverse });
			// Reverse must stay at index 0, because the register handler preselects index 0 for
			// direction registers.
			DirectionList.Add(new { Key = DXConvert.ToDirection(ParameterDirection.Forward), Value = ParameterDirection.Forward });
			// ブールリストの追加
			BoolList.Add(new { Key = DXConvert.ToBool(ParameterBool.True), Value = ParameterBool.True });
			// True must stay at index 0, because the register handler preselects index 0 for bool
			// registers.
			BoolList.Add(new { Key = DXConvert.ToBool(ParameterBool.False), Value = ParameterBool.False });
			// 演算子リストの追加
			// Equal must stay at index 0, because bool and direction registers lock the operator at index 0.
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.Equal), Value = JudgmentOperationType.Equal });		// 等しい
			// Save stores the chosen enum value, not its index, so the order after Equal only
			// affects how the list is displayed.
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.Less), Value = JudgmentOperationType.Less });			// 未満
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.LessOrEqual), Value = JudgmentOperationType.LessOrEqual });	// 以下
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.More), Value = JudgmentOperationType.More });		// より大きい
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.MoreOrEqual), Value = JudgmentOperationType.MoreOrEqual });	// 以上
			OperationList.Add(new { Key = DXConvert.ToJudgmentOperation(JudgmentOperationType.NotEqual), Value = JudgmentOperationType.NotEqual });	// 等しくない
			// 判定レジスタリスト（比較対象のリスト）
			RegistType[] comparedRegisters = System.Enum.GetValues(typeof(RegistType)).Cast<RegistType>()
				.Where(r => r != RegistType.Jump).ToArray();
			// Comparison targets are every register except Jump, in enum order.
			for (int i = 0; i < comparedRegisters.Count(); i++)
			{
				var item = new
				{
					Key = DXConvert.ToRegister(comparedRegisters[i]) == "" ? comparedRegisters[i].ToString() : DXConvert.ToRegister(comparedRegisters[i]),
					Value = comparedRegisters[i]
				};
				// This list holds RegistType values, so picking an item here makes Save store a
				// register reference.
				ParameterList.Add(item);
			}

		}
        #endregion

        #region ボタンイベント

        // ｛保存｝ボタン
        private void saveButton_Click(object sender, RoutedEventArgs e)
		{
			// 判定をチェック
			Sound_Judgment judg = (Sound_Judgment)this.Tag;
			// 判定切り替えレジスタを取得する
			byte register_type = Convert.ToByte(registerComboBox.SelectedValue);
			// 判定演算子を取得する
			byte operation_type = (operationComboBox.SelectedValue == null) ? (byte)0 : Convert.ToByte(operationComboBox.SelectedValue);

            // 切替先のパラメータの値を取得する
            bool parameter_type;
            // When parameter_type is true, parameter_value is a register number; when false, it is
            // a literal or a bool or direction constant.
            int parameter_value;
            object item = parameterComboBox.SelectedValue;
            if (item != null)
			{
				// indexが変更により-1以外ならレジスター参照、パラメータリストで入力
				if (item is ParameterBool || item is ParameterDirection)
				{
					// Bool and direction entries are constants, so they are stored as literals.
					parameter_type = false;
				}
				else
				{
					parameter_type = true;
				}
				// Converting a boxed enum gives its underlying number, e.g. the chosen register's
				// or constant's enum value.
				parameter_value = Convert.ToInt32(item);
			}
			else
			{
				// indexが変更されなかった-1なら、入力指定
				if (parameterComboBox.Text != "")
				{
					// updateSaveButton only enables Save for text that matches the sign-and-digits
					// pattern and lies within ±65536, so this conversion normally gets valid
					// digits.
					parameter_value = Convert.ToInt32(parameterComboBox.Text);
				}
				else
				{
					// Empty text, which occurs with the Jump register, is stored as 0.
					parameter_value = 0;
				}
				// A typed number is always a literal, never a register reference.
				parameter_type = false;
			}
			// コネクタを取得する
			Sound_Connector conn = (Sound_Connector)DataContext;
			// A judgment in Tag means the window was opened to edit it; null means a new judgment
			// is created.
			if (judg != null)
			{
				// 判定を更新する
				conn.Replace_Judgment(judg, register_type, operation_type, parameter_type, parameter_value);
			}
			else
			{
				// 判定を新規作成
				conn.Add_Judgment(register_type, operation_type, parameter_type, parameter_value);
			}
			// The window closes only after the connector has been updated.
			this.Close();
		}

        // ｛キャンセル｝ボタン
        private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			// Closes without touching the connector, discarding every choice.
			this.Close();
		}
        #endregion

        #region イベント
        // 「判定レジスタ」
        private void registerComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// 判定レジスタ
			RegistType dest = (RegistType)registerComboBox.SelectedValue;
            // With Jump, saving is allowed with no operator or parameter. The operator is then
            // stored as 0 because nothing is selected, and the parameter is read from the box's
            // text.
            if (dest == RegistType.Jump)
            {
                // リストを消し、無効状態にする
                operationComboBox.ItemsSource = null;
                // With no list and no selection, Save stores operator 0.
                operationComboBox.IsEnabled = false;
                // リストを消し、編集不可かつ、無効にする
                parameterComboBox.ItemsSource = null;
                parameterComboBox.IsEditable = false;
                parameterComboBox.IsEnabled = false;
                // Jump needs no operator or parameter, so Save is enabled without validation.
                SaveButton.IsEnabled = true;
            }
            else if (DXConvert.isDirectionRegister(dest))
            {
                // 演算子は先頭固定
                operationComboBox.ItemsSource = OperationList;
                operationComboBox.IsEnabled = false;
                // The operator is locked to Equal at index 0.
                operationComboBox.SelectedIndex = 0;
                // ディレクションリスト
                parameterComboBox.ItemsSource = DirectionList;
                parameterComboBox.IsEditable = false;
                // Preselecting the first entry ensures the parameter value is never null for
                // direction registers.
                parameterComboBox.SelectedIndex = 0;
                parameterComboBox.IsEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else if (DXConvert.isBoolRegister(dest))
            {
                // 演算子は先頭固定
                operationComboBox.ItemsSource = OperationList;
                // Bool registers are also compared only with Equal.
                operationComboBox.IsEnabled = false;
                operationComboBox.SelectedIndex = 0;
                // ブールリスト
                parameterComboBox.ItemsSource = BoolList;
                parameterComboBox.IsEditable = false;
                // Preselecting True keeps the parameter value from being null.
                parameterComboBox.SelectedIndex = 0;
                parameterComboBox.IsEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else
            {
                // すべて入力可能にするぜ！
                operationComboBox.ItemsSource = OperationList;
                operationComboBox.IsEnabled = true;
                // 常に入力可能で、入力指定の項目も含む
                parameterComboBox.ItemsSource = ParameterList;
                parameterComboBox.IsEnabled = true;
                parameterComboBox.IsEditable = true;
                // Free input cannot be trusted yet, so Save follows the full check instead of
                // being enabled directly.
                updateSaveButton();
            }

		}

		// 「判定演算子」
		private void operationComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Clearing or changing the operator must recheck Save.
			updateSaveButton();
		}

		// ｛切替レジスタが参照するパラメータ値、入力指定｝
		private void parameterComboBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			// 切替先のパラメータ値、入力指定（リストになければ入力が必要）
			updateSaveButton();
		}
        #endregion

        #region 関数
            // 保存ボタンを更新する上で、判定レジスタ、比較対象の判定演算子、パラメーターが必要
        private void updateSaveButton()
        {
            bool register = registerComboBox.SelectedValue != null;
            bool operation = operationComboBox.SelectedValue != null;
            int value;
            // && binds tighter than ||, so either a list item is selected or the text must pass
            // all three checks. For example, "-500" passes; "+70000" matches the pattern and
            // parses but is out of range; "12a" fails the pattern.
            bool parameter = (parameterComboBox.SelectedValue != null
                        || regex.IsMatch(parameterComboBox.Text)
                            && int.TryParse(parameterComboBox.Text, out value)
                            && value <= 65536
                            && value >= -65536);
            // All three parts are required, so a missing operator alone keeps Save disabled.
            if (register && operation && parameter)
                SaveButton.IsEnabled = true;
            else
                SaveButton.IsEnabled = false;

        }
        #endregion

        #region ロード

        // 「ウインドー」ロード
        private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// エレメントをチェック
			Sound_Judgment judg = (Sound_Judgment)this.Tag;
			// Without a judgment in Tag, the boxes stay empty for a new entry.
			if (judg != null)
			{
				// This is set first because selecting the register raises
				// registerComboBox_SelectionChanged, which fills the operator and parameter lists
				// that the next lines select from.
				registerComboBox.SelectedValue = (RegistType)judg.Register_Type;
				// This replaces the Equal that the handler may have preselected with the stored
				// operator.
				operationComboBox.SelectedValue = (JudgmentOperationType)judg.Operation_Type;
				if (DXConvert.isBoolRegister((RegistType)judg.Register_Type))
				{
					// The stored number is cast back to the enum so it matches the Value of the
					// list entry.
					parameterComboBox.SelectedValue = (ParameterBool)judg.Parameter_Value;
				}
				else if (DXConvert.isDirectionRegister((RegistType)judg.Register_Type))
				{
					parameterComboBox.SelectedValue = (ParameterDirection)judg.Parameter_Value;
				}
				else if (judg.Parameter_Type == true)
				{
					// A true Parameter_Type means the value names a register from ParameterList.
					parameterComboBox.SelectedValue = (RegistType)judg.Parameter_Value;
				}
				else
				{
					// A literal is put back into the editable text, because ParameterList holds
					// only registers.
					parameterComboBox.Text = judg.Parameter_Value.ToString();
				}
			}
		}
        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dorviRo.Windows
{
    /// <summary>
    /// Interaction logic for DXAUXOutputEffectWindow.xaml
    /// </summary>
    public partial class DXAUXOutputEffectWindow : Window
    {
        /// <summary>
        /// Holds the current effect on entry and the chosen one after the dialog is accepted; it
        /// stays unchanged if no option is checked.
        /// </summary>
        public byte aux_effect;



        public DXAUXOutputEffectWindow(byte effect)
        {
            InitializeComponent();
            aux_effect = effect;
        }

        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        //Form Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {            
            // Runs on Loaded, once the visual tree exists. A button is checked when its Uid equals
            // the effect in decimal, e.g. 12 matches "12".
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if(control is RadioButton)
                {
                    ((RadioButton)control).IsChecked = ((RadioButton)control).Uid == aux_effect.ToString() ;
                }

            }
           
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var control in FindVisualChildren<Control>(this))
            {
                if (control is RadioButton)
                {
                    if (Convert.ToBoolean(((RadioButton)control).IsChecked))
                    {
                        // Uid must parse as 0–255 or Convert.ToByte throws. The first checked
                        // button found wins.
                        aux_effect = Convert.ToByte(((RadioButton)control).Uid);
                        break;
                    }


                }

            }

            DialogResult = true;


        }
    }
}

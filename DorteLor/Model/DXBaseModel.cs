/*
 * Base class for bindable models. A derived setter stores a value and raises PropertyChanged in
 * one call, and CallerMemberName supplies the setter's property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DorteLor.Model
{
    /// <summary>
    /// 模型基类: 属性改变时通知绑定
    /// </summary>
    public class DXBaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 写入字段并通知; 从 setter 调用时 propertyName 为该属性名
        /// </summary>
        protected void RaisePropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // No equality check is made, so the event fires even when the new value equals the old
            // one.
            field = value;
            RaisePropertyChanged(propertyName);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // The event field is read once, so an empty handler list simply raises nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

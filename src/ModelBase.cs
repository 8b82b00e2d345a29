using System.ComponentModel;

namespace UWPHelper
{
    /// <summary>
    /// Base of the bindable models: raises PropertyChanged for the named property.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

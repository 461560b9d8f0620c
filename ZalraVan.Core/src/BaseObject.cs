using System.ComponentModel;

namespace ZalraVan.Core;

/// <summary>
/// Base for objects that report changes of their properties.
/// </summary>
public abstract class BaseObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

using CommunityToolkit.Mvvm.ComponentModel;

namespace Lantano.LORBELIA.MAUI.Models
{
    /// <summary>
    /// Base of the models: change notification only, no state of its own, so the JSON of a model
    /// holds just its properties.
    /// </summary>
    public class BaseModel : ObservableObject
    {
        public new void OnPropertyChanged(string propertyName) => base.OnPropertyChanged(propertyName);
    }
}
